namespace TELBEZO.Account.WebAPI.Client
{
    using System.Security.Authentication;

    /// <summary>
    /// Helper class for authenticating the caller's identity.
    /// </summary>
    internal static class AccountAuthentication
    {
        /// <summary>
        /// Ensures the identity of the caller.
        /// Checks if the authentication type is NTLM.
        /// If not then throw authentication exception.
        /// </summary>
        /// <param name="authenticationType">Authentication type of the caller.</param>
        /// <exception cref="AuthenticationException">If authentication type is null or not NTLM.</exception>
        internal static void ValidateToken(string authenticationType)
        {
            // The comparison is ordinal and case-sensitive, so "ntlm" or "Ntlm" fails as well as
            // null, empty or whitespace.
            if (string.IsNullOrWhiteSpace(authenticationType) || !authenticationType.Equals("NTLM"))
            {
                // Every failure, whether a missing or a different type, raises the same exception
                // with the same message.
                throw new AuthenticationException(Global.MsgApiAuthFailed);
            }
        }
    }
}
