// The TELBEZO Accounts API client that the AD Synchronizer (003) uploads its users through. The accounts service is
// not rebuilt here: this plain stand-in posts to the accounts web API stand-in (stubs/AccountsServer) at the address of
// the service that the authentication tools sign in to, as the signed-in user.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TELBEZO.Accounts.Shared.Models;
using TELBEZO.Authentication;

namespace TELBEZO.Accounts.Shared.Models
{
    public enum AccountsEnvironment
    {
        Accounts
    }
}

namespace TELBEZO.Accounts.Api.Client
{
    public class AccountsClient
    {
        public AccountsClient(IAuthenticationTools authenticationTools, AccountsEnvironment environment)
        {
            if (authenticationTools == null)
            {
                throw new ArgumentNullException(nameof(authenticationTools));
            }

            AuthenticationTools = authenticationTools;
            Environment = environment;
            Users = new UsersClient(this);
        }

        public IAuthenticationTools AuthenticationTools { get; }

        public AccountsEnvironment Environment { get; }

        public UsersClient Users { get; }

        /// <summary>
        /// The header that carries the id of the signed-in user to the service.
        /// </summary>
        internal const string UserIdHeader = "UserId";

        /// <summary>
        /// A client of the service, for the signed-in user; InvalidOperationException when no one is signed in.
        /// </summary>
        internal HttpClient CreateHttpClient()
        {
            var user = AuthenticationTools.LoggedInUser;
            if (user == null)
            {
                throw new InvalidOperationException("No user is signed in to TELBEZO Accounts.");
            }

            if (string.IsNullOrWhiteSpace(AuthenticationTools.Server))
            {
                throw new InvalidOperationException("The address of the TELBEZO Accounts service is not set.");
            }

            var client = new HttpClient { BaseAddress = new Uri(AuthenticationTools.Server.TrimEnd('/') + "/") };
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.Add(UserIdHeader, user.Id.ToString());
            return client;
        }

        /// <summary>
        /// Throws HttpRequestException, with the service's answer, when the response is not a success.
        /// </summary>
        internal static async Task EnsureSuccessAsync(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                string body = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                throw new HttpRequestException(string.Format("The accounts service answered {0} ({1}): {2}", (int)response.StatusCode, response.ReasonPhrase, body));
            }
        }
    }

    /// <summary>
    /// The users of the signed-in user's company.
    /// </summary>
    public class UsersClient
    {
        private readonly AccountsClient _client;

        internal UsersClient(AccountsClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Uploads a bulk import workbook (xlsx: a Users and a Groups sheet) to the service (POST users/import), which
        /// adds or updates its users and groups.
        /// </summary>
        public async Task ImportAsync(byte[] workbook)
        {
            if (workbook == null)
            {
                throw new ArgumentNullException(nameof(workbook));
            }

            using (var client = _client.CreateHttpClient())
            using (var content = new ByteArrayContent(workbook))
            {
                content.Headers.ContentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                using (var response = await client.PostAsync("users/import", content).ConfigureAwait(false))
                {
                    await AccountsClient.EnsureSuccessAsync(response).ConfigureAwait(false);
                }
            }
        }
    }
}

namespace TELBEZO.Accounts.Shared.Sessions
{
    /// <summary>
    /// The session of the signed-in user of this program: the local user, as the sign-in gives it.
    /// </summary>
    public class UserSession
    {
        private static readonly Lazy<UserSession> _instance = new Lazy<UserSession>(() =>
        {
            var user = new Authentication.AddIns.AddInAuthentication(null, Authentication.Shared.AuthenticationEnvironment.Production).GetSignedInUser();
            return new UserSession { UserId = user.Id, Email = user.Email, DisplayName = user.DisplayName };
        });

        public static UserSession Instance => _instance.Value;

        public Guid UserId { get; private set; }

        public string Email { get; private set; }

        public string DisplayName { get; private set; }
    }
}

namespace TELBEZO.Accounts.Shared.HiveUser
{
    /// <summary>
    /// The last sign-in on this machine: who signed in and when.
    /// </summary>
    public class UserData
    {
        public UserData(Guid guid, string email, DateTime signedInAt)
        {
            Guid = guid;
            Email = email;
            SignedInAt = signedInAt;
        }

        public Guid Guid { get; }

        public string Email { get; }

        public DateTime SignedInAt { get; }
    }
}
