// The TELBEZO Accounts API client that the AD Synchronizer (003) uploads its users through, and that HIVE CMS's group
// and user pickers (IAccountsClient) search the company's groups and users through. The accounts service is
// not rebuilt here: this plain stand-in posts to the accounts web API stand-in (stubs/AccountsServer) at the address of
// the service that the authentication tools sign in to, as the signed-in user.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TELBEZO.Accounts.Shared.Models;
using Newtonsoft.Json;
using TELBEZO.Authentication;
using TELBEZO.Client.Shared.Collections;

namespace TELBEZO.Accounts.Shared.Models
{
    public enum AccountsEnvironment
    {
        Accounts
    }
}

namespace TELBEZO.Accounts.Api.Client
{
    public class AccountsClient : IAccountsClient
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

        /// <summary>
        /// The service lists the company's groups (GET groups); the name search and the paging are made here.
        /// </summary>
        public async Task<PagedList<Group>> SearchGroupsAsync(string query, int pageSize, int page)
        {
            var groups = await GetListAsync<Group>("groups").ConfigureAwait(false);
            return Page(groups.Where(g => Holds(g.Name, query)), page, pageSize);
        }

        /// <summary>
        /// The service lists the company's users (GET users); the search on e-mail and name and the paging are made here.
        /// </summary>
        public async Task<PagedList<User>> GetUsers(SearchAndFilterCriteria criteria)
        {
            var users = await GetListAsync<User>("users").ConfigureAwait(false);
            return Page(users.Where(u => Holds(u.Email, criteria.Query) || Holds(u.FirstName + " " + u.LastName, criteria.Query)),
                criteria.Page, criteria.PageSize);
        }

        private async Task<List<T>> GetListAsync<T>(string path)
        {
            using (var client = CreateHttpClient())
            using (var response = await client.GetAsync(path).ConfigureAwait(false))
            {
                await EnsureSuccessAsync(response).ConfigureAwait(false);
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return JsonConvert.DeserializeObject<List<T>>(body) ?? new List<T>();
            }
        }

        private static bool Holds(string text, string query) =>
            string.IsNullOrWhiteSpace(query) || (text ?? string.Empty).IndexOf(query.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;

        private static PagedList<T> Page<T>(IEnumerable<T> items, int page, int pageSize)
        {
            var all = items.ToList();
            return new PagedList<T>(all.Skip((page - 1) * pageSize).Take(pageSize), page, pageSize, all.Count);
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
