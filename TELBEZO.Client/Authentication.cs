// The sign-in of the add-ins. The sign-in service is not rebuilt here: this plain stand-in signs in the local user
// (the operating system's user of this machine).
// The sign-in of the desktop programs (AuthenticationTools, e.g. the AD Synchronizer's) is the same stand-in: whichever
// way of signing in is asked for (the TELBEZO Accounts window, the Windows user's directory credentials, the service
// account), it signs in that local user.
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

namespace TELBEZO.Authentication.Enumerations
{
    public enum AuthenticationEnvironment
    {
        Production
    }

    /// <summary>
    /// The ways of signing in: the TELBEZO Accounts sign-in window, the credentials of the user's directory account,
    /// or the service account of an unattended run.
    /// </summary>
    public enum AuthenticationMethod
    {
        TELBEZOAccounts,
        ActiveDirectoryCredentials,
        Service
    }
}

namespace TELBEZO.Authentication.Data
{
    /// <summary>
    /// A user signed in to TELBEZO Accounts.
    /// </summary>
    public class TelbezoUser : User
    {
    }

    public class AuthenticationResult
    {
        public bool Succeeded { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// The signed-in user (a TelbezoUser), or null when the sign-in failed.
        /// </summary>
        public User LoggedInUser { get; set; }
    }
}

namespace TELBEZO.Authentication
{
    using System.Threading.Tasks;
    using TELBEZO.Authentication.Data;
    using TELBEZO.Authentication.Enumerations;

    public interface IAuthenticationTools
    {
        /// <summary>
        /// The address of the TELBEZO service that the tools sign in to.
        /// </summary>
        string Server { get; }

        /// <summary>
        /// The signed-in user, or null when no one is signed in.
        /// </summary>
        TelbezoUser LoggedInUser { get; }

        Task<AuthenticationResult> SignInAsync(AuthenticationMethod method);

        Task SignOutAsync();
    }

    public class AuthenticationTools : IAuthenticationTools
    {
        public AuthenticationTools(string server, AuthenticationEnvironment environment)
        {
            Server = server;
            Environment = environment;
        }

        public string Server { get; }

        public AuthenticationEnvironment Environment { get; }

        public TelbezoUser LoggedInUser { get; private set; }

        /// <summary>
        /// Signs in the local user, the same user (and ids) that the add-ins' sign-in gives.
        /// </summary>
        public Task<AuthenticationResult> SignInAsync(AuthenticationMethod method)
        {
            var local = new AddIns.AddInAuthentication(null, Shared.AuthenticationEnvironment.Production).GetSignedInUser();
            LoggedInUser = new TelbezoUser
            {
                Id = local.Id,
                Email = local.Email,
                DisplayName = local.DisplayName,
                OrganizationId = local.OrganizationId,
                OrganizationName = local.OrganizationName,
            };
            return Task.FromResult(new AuthenticationResult
            {
                Succeeded = true,
                Message = "Signed in as " + LoggedInUser.Email + ".",
                LoggedInUser = LoggedInUser,
            });
        }

        public Task SignOutAsync()
        {
            LoggedInUser = null;
            return Task.FromResult(0);
        }
    }
}
