namespace TELBEZO.Hive.Cms.Models
{
    /// <summary>
    /// Kind of entry shown in the search suggestion list.
    /// </summary>
    public enum SearchSuggestionType
    {
        Content,
        Tag,
        Category
    }
}
