namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>The direction content search results are sorted in (with <see cref="SortContentBy"/>).</summary>
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
