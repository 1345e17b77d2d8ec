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
        public string UserFirstName { get; set; }

        public string UserLastName { get; set; }
    }

    public enum AuthenticationResultCause
    {
        Successful,
        NeedCredentials,
        NeedEmailVerification,
        NoLicenseAvailable,
        Failed
    }

    public enum LoginSessionStatus
    {
        LoggedOut,
        LoggedIn
    }

    /// <summary>
    /// The profile of the signed-in account.
    /// </summary>
    public class IdentityProfile
    {
        public Guid AccountNumber { get; set; }

        public string UsernameAssociatedWithProfile { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string DisplayName { get; set; }
    }

    /// <summary>
    /// What the sign-in is configured for: the key of the product signed in to.
    /// </summary>
    public class AuthenticationConfiguration
    {
        public string ProductKey { get; set; }
    }

    public class AuthenticationResult
    {
        public bool Succeeded { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// The signed-in user (a TelbezoUser), or null when the sign-in failed.
        /// </summary>
        public User LoggedInUser { get; set; }

        public AuthenticationResultCause Cause { get; set; }

        public string EmailAddress { get; set; }

        public IdentityProfile IdentityProfile { get; set; }

        public string AccessToken { get; set; }

        public string WorkFlowType { get; set; }

        public LoginSessionStatus Status { get; set; }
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

        AuthenticationConfiguration Configuration { get; }

        /// <summary>
        /// Whether the sign-in keeps a web socket open to the service (never, for the local sign-in).
        /// </summary>
        bool UseCmWebSockets { get; }

        /// <summary>
        /// The signed-in user, signing in first when no one is; forceRefresh signs in again.
        /// </summary>
        Task<AuthenticationResult> Authenticate(bool forceRefresh = false);

        Task<AuthenticationResult> LoginAsync(string clientId, string server);

        Task<AuthenticationResult> ShowLoginWindowAsync(string clientId, string server, string emailAddress);

        void CloseWebSocket();

        Task<TelbezoUser> GetCurrentUserAsync();
    }

    /// <summary>
    /// The account side of the sign-in: signing the user out.
    /// </summary>
    public interface IAccountService
    {
        /// <param name="closeWebSocket">Also close the web socket to the service, when one is open.</param>
        void Logout(bool closeWebSocket);
    }

    public class AuthenticationTools : IAuthenticationTools, IAccountService
    {
        public AuthenticationTools(string server, AuthenticationEnvironment environment)
        {
            Server = server;
            Environment = environment;
        }

        public string Server { get; }

        public AuthenticationEnvironment Environment { get; }

        public TelbezoUser LoggedInUser { get; private set; }

        public AuthenticationConfiguration Configuration { get; } = new AuthenticationConfiguration();

        public bool UseCmWebSockets => false;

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
                UserFirstName = local.DisplayName,
                UserLastName = string.Empty,
            };
            return Task.FromResult(Result(LoggedInUser));
        }

        public Task SignOutAsync()
        {
            LoggedInUser = null;
            return Task.FromResult(0);
        }

        public async Task<AuthenticationResult> Authenticate(bool forceRefresh = false)
        {
            if (LoggedInUser != null && !forceRefresh)
            {
                return Result(LoggedInUser);
            }

            await SignInAsync(AuthenticationMethod.TELBEZOAccounts).ConfigureAwait(false);
            return Result(LoggedInUser);
        }

        /// <summary>
        /// Signs in the local user for the client; the same as the sign-in window would.
        /// </summary>
        public Task<AuthenticationResult> LoginAsync(string clientId, string server) => Authenticate(true);

        public Task<AuthenticationResult> ShowLoginWindowAsync(string clientId, string server, string emailAddress) => Authenticate(true);

        public void CloseWebSocket()
        {
        }

        public void Logout(bool closeWebSocket)
        {
            LoggedInUser = null;
            if (closeWebSocket)
            {
                CloseWebSocket();
            }
        }

        public async Task<TelbezoUser> GetCurrentUserAsync() => (TelbezoUser)(await Authenticate().ConfigureAwait(false)).LoggedInUser;

        private static AuthenticationResult Result(TelbezoUser user)
        {
            return new AuthenticationResult
            {
                Succeeded = true,
                Cause = AuthenticationResultCause.Successful,
                Status = LoginSessionStatus.LoggedIn,
                Message = "Signed in as " + user.Email + ".",
                LoggedInUser = user,
                EmailAddress = user.Email,
                IdentityProfile = new IdentityProfile
                {
                    AccountNumber = user.Id,
                    UsernameAssociatedWithProfile = user.Email,
                    FirstName = user.UserFirstName,
                    LastName = user.UserLastName,
                    DisplayName = user.DisplayName,
                },
                AccessToken = user.Id.ToString("N"),
            };
        }
    }
}
