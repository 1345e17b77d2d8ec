// The sign-in of the add-ins. The sign-in service is not rebuilt here: this plain stand-in signs in the local user
// (the operating system's user of this machine).
using System;
using System.Security.Cryptography;
using System.Text;
using TELBEZO.Authentication.Shared;
using TELBEZO.Authentication.Shared.Models;

namespace TELBEZO.Authentication.Shared
{
    public enum AuthenticationEnvironment
    {
        Production
    }
}

namespace TELBEZO.Authentication.Shared.Models
{
    public class User
    {
        public Guid Id { get; set; }

        public string Email { get; set; }

        public string DisplayName { get; set; }

        public Guid OrganizationId { get; set; }

        public string OrganizationName { get; set; }
    }
}

namespace TELBEZO.Authentication.AddIns
{
    public class AddInAuthentication
    {
        public AddInAuthentication(string clientId, AuthenticationEnvironment environment)
        {
        }

        /// <summary>
        /// The local user, with ids made from the user's and the domain's names.
        /// </summary>
        public User GetSignedInUser()
        {
            return new User
            {
                Id = NameGuid(Environment.UserDomainName + "\\" + Environment.UserName),
                Email = Environment.UserName + "@" + Environment.MachineName,
                DisplayName = Environment.UserName,
                OrganizationId = NameGuid(Environment.UserDomainName),
                OrganizationName = Environment.UserDomainName,
            };
        }

        private static Guid NameGuid(string name)
        {
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name.ToLowerInvariant())));
            }
        }
    }
}
