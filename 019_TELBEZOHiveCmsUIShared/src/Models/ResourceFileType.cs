/*
 * Kinds of resource file; Other is zero, so the default value.
 */
namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
    public enum ResourceFileType
    {
        Other = 0,
        Thumbnail = 1,
        UnifiedBitmap = 2,
    }
}
