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

        internal const string MsgApiAuthFailed = "The caller could not be authenticated with the accounts service.";
    }
}
