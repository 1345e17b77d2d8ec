/*
 * Lists three load states for content; NotLoaded is zero, the default.
 */
namespace TELBEZO.Hive.Cms.UI.Shared.Enums
{
    public enum ContentLoadedStatusEnum
    {
        NotLoaded,
        Loaded,
        LoadedButObsolete
    }
}
