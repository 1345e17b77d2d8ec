namespace TELBEZO.Hive.Cms.Model.Constants
{
    /// <summary>
    /// What the program signs in with: its client id and the sign-in server (the setting AUTHENTICATION_SERVER_ADDRESS).
    /// </summary>
    public static class AuthenticationConstants
    {
        public const string ClientId = "hive-cms";

        public static string AuthenticationServer => Properties.Settings.Default.AUTHENTICATION_SERVER_ADDRESS;
    }
}
