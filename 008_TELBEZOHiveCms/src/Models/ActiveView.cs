namespace TELBEZO.Hive.Cms.Models
{
    /// <summary>
    /// Top-level screen shown in the main window.
    /// </summary>
    public enum ActiveView
    {
        Home,
        SearchContent,
        SavedSearches,
        CreateRequest,
        AddContents,
        Manage
    }
}
