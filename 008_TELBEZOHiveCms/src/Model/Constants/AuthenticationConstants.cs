namespace TELBEZO.Hive.Cms.Model.Constants
{
    /// <summary>
    /// What the program signs in with: its client id and the sign-in server (on this machine).
    /// </summary>
    public static class AuthenticationConstants
    {
        public const string ClientId = "hive-cms";

        public const string AuthenticationServer = "http://127.0.0.1:5316/";
    }
}
