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
        Manage,
        /// <summary>
        /// The package deploy view: nothing dropped yet, files dragged over it, a package dropped,
        /// or only unsupported files dropped.
        /// </summary>
        NoContent,
        DropNow,
        Package,
        Unsupported
    }
}
