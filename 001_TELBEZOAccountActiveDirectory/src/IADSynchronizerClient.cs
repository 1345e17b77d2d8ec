using System;
using TELBEZO.Util.LoggingTools;

namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// This interface must be implemented by any client which calls ADSynhcronizer
    /// </summary>
    public interface IADSynchronizerClient
    {
        /// <summary>
        /// Returns an event log dataset describing the publish results for the given synchronised
        /// groups and users.
        /// </summary>
        EventLoggingDS PublishChangesToTELBEZOAccounts(ADGroupsAndUsersDS adGroupsAndUsersDS, System.Guid telbezoUserID);

        /// <summary>
        /// Reports success as the result, giving the account ID or a failure reason through the out
        /// parameters.
        /// </summary>
        bool TestTELBEZOAccountsLogin(string userID, string password, out Guid telbezoUserID, out String reasonFail);
    }
}
