namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// The kind of a content file, by its extension.
    /// </summary>
    public enum ContentType
    {
        Unknown,
        RVT,
        RFA
    }
}
