/*
 * Sends saved-search operations to the CMS server over HTTP, each method building a route from
 * ApiClientUrl and handing it to ExecuteRequest from ClientBase with an HTTP verb and an optional
 * body. The client keeps no state of its own beyond what the base constructor stores.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Authentication;


namespace TELBEZO.Hive.Cms.Clients
{
    /// <summary>
    /// Client for saved-search operations under api/v3/savedsearch. Every result is the one
    /// ExecuteRequest from ClientBase returns, typed by its generic argument.
    /// </summary>
    public class SavedSearchClient : ClientBase, ISavedSearchClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/v3/savedsearch".
        /// </summary>
        public SavedSearchClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/v3/savedsearch")
        {
        }

        public async Task<bool> ExistsAsync(string name, SavedSearchScope scope)
        {
            // A null name is sent as an empty string, and escaping keeps characters such as spaces
            // or ampersands from breaking the query string.
            return await ExecuteRequest<bool>(HttpMethod.Get, $"{ApiClientUrl}/exists?name={Uri.EscapeDataString(name ?? "")}&scope={scope}");
        }
        public async Task<SavedSearch> GetByIdAsync(Guid savedSearchId)
        {
            // The D format writes the Guid as 32 hexadecimal digits in hyphen-separated groups,
            // without braces.
            return await ExecuteRequest<SavedSearch>(HttpMethod.Get, $"{ApiClientUrl}/{savedSearchId:D}");
        }
        public async Task<IEnumerable<SavedSearch>> GetAllAsync()
        {
            return await ExecuteRequest<IEnumerable<SavedSearch>>(HttpMethod.Get, ApiClientUrl);
        }
        /// <summary>
        /// Delegates to GetAllAsync, so it issues the same GET on the base route.
        /// </summary>
        public Task<IEnumerable<SavedSearch>> GetUserSavedSearches() => GetAllAsync();
        public async Task<SavedSearch> UpdateAsync(Guid savedSearchId, UpdateSavedSearchRequest request)
        {
            // Update goes as a PUT to the id route with the request as body, while SaveAsync posts
            // to the base route.
            return await ExecuteRequest<SavedSearch>(HttpMethod.Put, $"{ApiClientUrl}/{savedSearchId:D}", request);
        }
        public async Task<SavedSearch> SaveAsync(UpsertSavedSearchRequest request)
        {
            return await ExecuteRequest<SavedSearch>(HttpMethod.Post, ApiClientUrl, request);
        }
        public async Task DeleteAsync(Guid savedSearchId)
        {
            // Uses the non-generic ExecuteRequest, so no response value is returned to the caller.
            await ExecuteRequest(HttpMethod.Delete, $"{ApiClientUrl}/{savedSearchId:D}");
        }
    }
}
