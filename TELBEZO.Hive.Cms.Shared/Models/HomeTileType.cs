namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>What a home tile lists.</summary>
    public enum HomeTileType
    {
        SavedSearches,
        MyLibraries,
        Tags,
        RevitCategories,
        AcadCategories
    }
}
