namespace TELBEZO.Account.WebAPI.Client
{
    /// <summary>
    /// Names and messages that the client shares with the accounts Web API service.
    /// </summary>
    internal static class Global
    {
        /// <summary>
        /// The request header that carries the id of the user calling the service.
        /// </summary>
        internal const string UserIdHeader = "UserId";

        /// <summary>
        /// The authentication type of a caller on a Windows desktop (the only one that AccountAuthentication accepts),
        /// which the proxies made with an address and a user id pass as their key.
        /// </summary>
        internal const string DesktopAuthenticationType = "NTLM";

        internal const string MsgApiAuthFailed = "The caller could not be authenticated with the accounts service.";
    }
}
