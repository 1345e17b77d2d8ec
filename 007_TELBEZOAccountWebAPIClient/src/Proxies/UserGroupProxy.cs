/*
 * Wraps the account service's user-group endpoints in typed calls. Each method lists path
 * segments, turns them (plus an optional companyId query) into a path with
 * UriBuilder.JoinAsQueryString, and sends it with a client obtained per call from
 * AccountClient.CreateHttpClient using the inherited Key and UserId. It then hands the response to
 * ValidateSuccessStatus and reads the body as a UserGroup or a list. Nothing is stored between
 * calls beyond what the constructor passes on.
 */
using TELBEZO.Account.Data.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Web;

namespace TELBEZO.Account.WebAPI.Client.Proxies
{
    public class UserGroupProxy : ProxyBase
    {
        /// <summary>
        /// All three values go straight to ProxyBase; this class sets no fields of its own.
        /// </summary>
        public UserGroupProxy(string key, string baseUri, Guid userId)
            : base(key, baseUri, userId)
        {
        }

        public async Task<UserGroup> GetByIdAsync(Guid userGroupId)
        {
            var allPathSegments = new List<string>
                                      {
                                          userGroupId.ToString()
                                      };

            string path = UriBuilder.JoinAsQueryString(allPathSegments);

            var response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(path);

            // The status check comes before the body is read, so ReadAsAsync runs only on a
            // response that ValidateSuccessStatus let through.
            ValidateSuccessStatus(response);

            return await response.Content.ReadAsAsync<UserGroup>();
        }

        /// <summary>
        /// Blocking twin of GetByIdAsync with the same path, but it waits on .Result for both the
        /// request and the body. A faulted task therefore surfaces as an AggregateException rather
        /// than the inner exception.
        /// </summary>
        public UserGroup GetById(Guid userGroupId)
        {
            var allPathSegments = new List<string>
                                      {
                                          userGroupId.ToString()
                                      };
            string path = UriBuilder.JoinAsQueryString(allPathSegments);

            var response = AccountClient.CreateHttpClient(Key, UserId).GetAsync(path).Result;

            ValidateSuccessStatus(response);

            return response.Content.ReadAsAsync<UserGroup>().Result;
        }

        
        public async Task<UserGroup> GetByNameAsync(string name, Guid companyId)
        {
            var allPathSegments = new List<string>
                                      {
                                          name
                                      };
            
            // nameof(companyId) makes the query key the literal "companyId", so renaming the
            // parameter changes the key sent to the server.
            var query = new Dictionary<string,string> {{nameof(companyId), companyId.ToString()}};


            string path = UriBuilder.JoinAsQueryString(allPathSegments, query);

            var response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(path);

            ValidateSuccessStatus(response);

            return await response.Content.ReadAsAsync<UserGroup>();
        }

        public async Task<List<UserAccount>> GetUsersAsync(Guid userGroupId)
        {
            var allPathSegments = new List<string>
                                      {
                                          userGroupId.ToString(),
                                          "users"
                                      };

            string path = UriBuilder.JoinAsQueryString(allPathSegments);

            var response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(path);

            ValidateSuccessStatus(response);

            return await response.Content.ReadAsAsync<List<UserAccount>>();

        }

        /// <summary>
        /// Name-based overload: a name "Admins" yields the segments Admins then users, plus the
        /// companyId query.
        /// </summary>
        public async Task<List<UserAccount>> GetUsersAsync(string name, Guid companyId)
        {
            var allPathSegments = new List<string>
                                      {
                                          name,
                                          "users",
                                      };
            
            var query = new Dictionary<string,string> {{nameof(companyId), companyId.ToString()}};


            string path = UriBuilder.JoinAsQueryString(allPathSegments, query);

            var response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(path);

            ValidateSuccessStatus(response);

            return await response.Content.ReadAsAsync<List<UserAccount>>();
        }

        /// <summary>
        /// The filters travel as a JSON POST body to the "getall" segment rather than in the query
        /// string.
        /// </summary>
        public async Task<List<UserGroup>> GetAllAsync(UserGroupFilters filters)
        {
            var allPathSegments = new List<string>
                                      {
                                          "getall"
                                      };

            string path = UriBuilder.JoinAsQueryString(allPathSegments);

            var response =
                await AccountClient.CreateHttpClient(Key, UserId).PostAsJsonAsync(path, filters);

            ValidateSuccessStatus(response);

            return await response.Content.ReadAsAsync<List<UserGroup>>();
        }

       
    }
}
