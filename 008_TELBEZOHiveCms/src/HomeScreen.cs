namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Selects which home view is shown first: the main menu or a sub-menu.
    /// </summary>
    public enum HomeScreen
    {
        MainMenu,
        SubMenu,

        // The home screen (Home) and the sub-view of each home tile type (HomeViewModel).
        Home,
        MyLibraries,
        RevitCategories,
        AcadCategories,
        SavedSearches,
        Tags
    }
}
