namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>The sort order of content search results.</summary>
    public enum SortContentBy
    {
        Name,
        NameAsc,
        NameDesc,
        FamilyCategory,
        AddedDate,
        UpdatedDate,
        Rating
    }
}
