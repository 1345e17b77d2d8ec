namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Selects which home view is shown first: the main menu or a sub-menu.
    /// </summary>
    public enum HomeScreen
    {
        MainMenu,
        SubMenu
    }
}
