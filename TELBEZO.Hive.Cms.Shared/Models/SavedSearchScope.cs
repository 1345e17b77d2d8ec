namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>Who a saved search is visible to: its owner only, or others too.</summary>
    public enum SavedSearchScope
    {
        Private,
        Shared
    }
}
