/*
 * How many contents are selected: none, exactly one, or several.
 */
namespace TELBEZO.Hive.Cms.Models
{
    public enum ContentSelection
    {
        None,
        Single,
        Multiple
    }
}
