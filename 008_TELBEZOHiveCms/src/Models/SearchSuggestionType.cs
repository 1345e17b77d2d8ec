namespace TELBEZO.Hive.Cms.Models
{
    /// <summary>
    /// Kind of entry shown in the search suggestion list.
    /// </summary>
    public enum SearchSuggestionType
    {
        Content,
        Tag,
        Category,
        /// <summary>
        /// The sources a suggestion comes from, each grouped under its own header.
        /// </summary>
        Search,
        Folder,
        Revit,
        BIM360,
        Acad,
        TBX,
        Zendesk,
        /// <summary>
        /// A suggestion the user picked before (the search bar's recent searches).
        /// </summary>
        RecentSearch
    }
}
