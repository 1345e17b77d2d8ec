/*
 * Returns a login's session id, session GUID and the user. The constructor requires only the user.
 */
using TELBEZO.Account.Data.Models;
using System;

namespace TELBEZO.Account.Data.Results
{
    public class LoginResult
    {
        public int SessionId { get; set; }
        public Guid SessionGUID { get; set; }
        public UserAccount User { get; set; }

        /// <summary>
        /// This constructor is only for serialization
        /// </summary>
        [Obsolete("This constructor is only for serialization")]
        public LoginResult() { }

        /// <summary>
        /// The session values are stored unchecked, so 0 and Guid.Empty are accepted.
        /// </summary>
        public LoginResult(int sessionId, Guid sessionGuid, UserAccount user)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            this.SessionId = sessionId;
            this.SessionGUID = sessionGuid;
            this.User = user;
        }
    }
}
