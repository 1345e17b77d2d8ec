namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// Where a content property was read from.
    /// </summary>
    public enum ContentSource
    {
        /// <summary>
        /// A drawing or its sheet set.
        /// </summary>
        Dwg
    }
}
