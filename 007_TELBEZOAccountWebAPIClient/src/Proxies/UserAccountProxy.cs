/*
 * Wraps the account Web API's user-account endpoints as client calls. Each method builds its path
 * from segments, some of them taken from ConstantStrings.Lookup, and turns them into a URL with
 * UriBuilder.BuildUrl. It then opens a client from AccountClient.CreateHttpClient with the proxy's
 * Key and UserId and sends a GET, or a POST with a JSON body. ValidateSuccessStatus checks each
 * response before the body is read into the expected type. Methods ending in Async await these
 * steps, while GetById, GetByEmail and ValidateLogin block on .Result until the response arrives.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TELBEZO.Account.Data.Models;
using TELBEZO.Account.Data.Requests;
using TELBEZO.Account.Data.Results;
using TELBEZO.Account.Models.Validation;

namespace TELBEZO.Account.WebAPI.Client.Proxies
{
    /// <summary>
    /// Holds no state of its own: every request reads Key and UserId from ProxyBase, and each call
    /// creates a fresh HTTP client.
    /// </summary>
    public class UserAccountProxy : ProxyBase
    {
        /// <summary>
        /// The key and acting user id passed here go to ProxyBase and are sent with every request
        /// this proxy makes.
        /// </summary>
        public UserAccountProxy(string key, string baseUri, Guid userId)
            : base(key, baseUri, userId)
        {
        }

        /// <summary>
        /// Uses Global.DesktopAuthenticationType as the key, so callers only supply the base URI
        /// and user id.
        /// </summary>
        public UserAccountProxy(string baseUri, Guid userId)
            : this(Global.DesktopAuthenticationType, baseUri, userId)
        {
        }

        #region Get

        /// <summary>
        /// Builds the path as the email followed by a lookup segment. The status check runs before
        /// the body is read, so a failing response is handled by ValidateSuccessStatus rather than
        /// by the int deserializer.
        /// </summary>
        public async Task<int> GetIdAsync(string email)
        {
            List<string> parts = new List<string> { email, ConstantStrings.Lookup.Get(1022) };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(url);
            ValidateSuccessStatus(response);
            int result = await response.Content.ReadAsAsync<int>();
            return result;
        }

        /// <summary>
        /// The path puts the user id first and a lookup segment after it, and the body is read as a
        /// plain string.
        /// </summary>
        public async Task<string> GetEmailAsync(Guid userId)
        {
            List<string> parts = new List<string> { userId.ToString(), ConstantStrings.Lookup.Get(1030) };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(url);
            ValidateSuccessStatus(response);
            string result = await response.Content.ReadAsAsync<string>();
            return result;
        }

        public UserAccount GetById(Guid userId)
        {
            // An empty Guid returns null with no request sent, so a missing account and an unset
            // id look the same to the caller.
            if (userId == Guid.Empty) { return null; }
            
            List<string> parts = new List<string> { userId.ToString() };
            string url = UriBuilder.BuildUrl(parts);
            // Blocks the calling thread until the response arrives; the body read below blocks the
            // same way.
            HttpResponseMessage response = AccountClient.CreateHttpClient(Key, UserId).GetAsync(url).Result;
            ValidateSuccessStatus(response);
            UserAccount result = response.Content.ReadAsAsync<UserAccount>().Result;
            return result;
        }

        /// <summary>
        /// Async form of GetById with the same empty-Guid shortcut and path.
        /// </summary>
        public async Task<UserAccount> GetByIdAsync(Guid userId)
        {
            if (userId == Guid.Empty) { return null; }
            
            List<string> parts = new List<string> { userId.ToString() };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(url);
            ValidateSuccessStatus(response);
            UserAccount result = await response.Content.ReadAsAsync<UserAccount>();
            return result;
        }

        public async Task<UserAccount> GetByEmailAsync(string email)
        {
            // A null, empty or whitespace email returns null without any network call.
            if (string.IsNullOrWhiteSpace(email)) { return null; }
            
            List<string> parts = new List<string> { email };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(url);
            ValidateSuccessStatus(response);
            UserAccount result = await response.Content.ReadAsAsync<UserAccount>();
            return result;
        }

        /// <summary>
        /// Blocking twin of GetByEmailAsync, with the same null return for a blank email.
        /// </summary>
        public UserAccount GetByEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email)) { return null; }
            
            List<string> parts = new List<string> { email };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = AccountClient.CreateHttpClient(Key, UserId).GetAsync(url).Result;
            ValidateSuccessStatus(response);
            UserAccount result = response.Content.ReadAsAsync<UserAccount>().Result;
            return result;
        }

        /// <summary>
        /// The filters travel as a JSON POST body rather than in the URL. They are not checked for
        /// null here, so whatever is passed is serialized as is.
        /// </summary>
        public async Task<List<UserAccount>> GetAllAsync(UserAccountFilters filters)
        {
            
            List<string> parts = new List<string> { ConstantStrings.Lookup.Get(1006) };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = await AccountClient.CreateHttpClient(Key, UserId).PostAsJsonAsync(url, filters);
            ValidateSuccessStatus(response);
            List<UserAccount> result = await response.Content.ReadAsAsync<List<UserAccount>>();
            return result;
        }

        /// <summary>
        /// Unlike GetById there is no empty-Guid check, so Guid.Empty is still sent to the server.
        /// </summary>
        public async Task<bool> IsCompanyAdminAsync(Guid userId)
        {
            
            List<string> parts = new List<string> { userId.ToString(), ConstantStrings.Lookup.Get(1044) };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(url);
            ValidateSuccessStatus(response);
            bool result = await response.Content.ReadAsAsync<bool>();
            return result;
        }

        public async Task<DateTime?> GetLastLoginDateAsync(string email)
        {
            // A blank email throws here, where GetByEmailAsync would return null.
            if (string.IsNullOrWhiteSpace(email)) { throw new ArgumentNullException(ConstantStrings.Lookup.Get(1030)); }
            
            List<string> parts = new List<string> { email, ConstantStrings.Lookup.Get(1074) };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(url);
            ValidateSuccessStatus(response);
            // Read as a nullable DateTime, so a body with no date gives null instead of failing.
            DateTime? result = await response.Content.ReadAsAsync<DateTime?>();
            return result;
        }

        /// <summary>
        /// Looks up the groups by user id; the email overload below builds the same path with an
        /// email and ends in the same segment. Both return null on empty input.
        /// </summary>
        public async Task<List<UserGroup>> GetUserGroupsAsync(Guid userId)
        {
            if (userId == Guid.Empty) { return null; }
            
            List<string> parts = new List<string> { userId.ToString(), ConstantStrings.Lookup.Get(454) };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(url);
            ValidateSuccessStatus(response);
            List<UserGroup> result = await response.Content.ReadAsAsync<List<UserGroup>>();
            return result;
        }

        public async Task<List<UserGroup>> GetUserGroupsAsync(string email)
        {
            if (string.IsNullOrWhiteSpace(email)) { return null; }
            
            List<string> parts = new List<string> { email, ConstantStrings.Lookup.Get(454) };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(url);
            ValidateSuccessStatus(response);
            List<UserGroup> result = await response.Content.ReadAsAsync<List<UserGroup>>();
            return result;
        }

        #endregion

        #region Authentication

        /// <summary>
        /// Posts the credentials request to a two-segment path and blocks for the Guid the server
        /// returns. A null request throws before any URL is built.
        /// </summary>
        public Guid ValidateLogin(ValidateUserAccountLoginRequest request)
        {
            if (request == null) { throw new ArgumentNullException(ConstantStrings.Lookup.Get(634)); }

            List<string> parts = new List<string> { ConstantStrings.Lookup.Get(652), ConstantStrings.Lookup.Get(666) };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = AccountClient.CreateHttpClient(Key, UserId).PostAsJsonAsync(url, request).Result;
            ValidateSuccessStatus(response);
            Guid result = response.Content.ReadAsAsync<Guid>().Result;
            return result;
        }

        /// <summary>
        /// A null request throws first, and AccountModelValidator.Validate then runs before any
        /// HTTP call is made. The request goes as a JSON POST and a LoginResult is read back.
        /// </summary>
        public async Task<LoginResult> LoginAsync(LoginRequest request)
        {
            if (request == null) { throw new ArgumentNullException(ConstantStrings.Lookup.Get(634)); }
            AccountModelValidator.Validate(request); // validate the request

            List<string> parts = new List<string> { ConstantStrings.Lookup.Get(652) };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = await AccountClient.CreateHttpClient(Key, UserId).PostAsJsonAsync(url, request);
            ValidateSuccessStatus(response);
            LoginResult result = await response.Content.ReadAsAsync<LoginResult>();
            return result;
        }

        /// <summary>
        /// Posts the session id as the JSON body and reads no result. The task completes once
        /// ValidateSuccessStatus has checked the response.
        /// </summary>
        public async Task LogoutAsync(Guid sessionId)
        {
            List<string> parts = new List<string> { ConstantStrings.Lookup.Get(1108) };
            string url = UriBuilder.BuildUrl(parts);
            HttpResponseMessage response = await AccountClient.CreateHttpClient(Key, UserId).PostAsJsonAsync(url, sessionId);
            ValidateSuccessStatus(response);
        }

        #endregion
    }
}
