namespace TELBEZO.Hive.Cms.Shared.Localization
{
    /// <summary>
    /// The texts of the failures the home screen reports (HomeViewModel).
    /// </summary>
    public static class Notifications
    {
        public const string Message_Error_Planned = "Something went wrong. Please try again.";
        public const string Message_Error_SomethingWentWrong_RefreshingPage = "Something went wrong while refreshing the page.";
    }
}
