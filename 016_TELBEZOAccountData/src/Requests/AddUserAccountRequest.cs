/*
 * Pairs a user account with its password, enforcing both only through the constructor because no
 * validation attributes are present.
 */
using TELBEZO.Account.Data.Models;
using System;

namespace TELBEZO.Account.Data.Requests
{
    public class AddUserAccountRequest
    {
        public UserAccount User { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// This constructor is only for serialization
        /// </summary>
        [Obsolete("This constructor is only for serialization")]
        public AddUserAccountRequest() { }

        /// <summary>
        /// A whitespace-only password is rejected like a null one, with ArgumentNullException. The
        /// serialization constructor skips both checks and leaves the properties null.
        /// </summary>
        public AddUserAccountRequest(UserAccount user, string password)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            if (string.IsNullOrWhiteSpace(password)) { throw new ArgumentNullException(nameof(password)); }

            this.User = user;
            this.Password = password;
        }
    }
}
