/*
 * Wraps the library routes of the CMS server in typed async calls to delete, list, list the
 * caller's own, create and update libraries. Every method sends one request through the inherited
 * HttpClient and lets EnsureSuccessStatusCode throw HttpRequestException on any non-success
 * status. It then passes the response to the inherited HandleErrorResponse and, where a value
 * comes back, reads the JSON body into the model type.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using TELBEZO.Client.Shared;
using TELBEZO.Client.Shared.Collections;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    public class LibraryClient : ClientBase, ILibraryClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/Library".
        /// </summary>
        public LibraryClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/Library")
        {
        }

        #region Method(s)

        /// <summary>
        /// Sends DELETE to the route built from libraryId and returns no value, so a non-success
        /// status shows up only as the exception from EnsureSuccessStatusCode.
        /// </summary>
        public async Task DeleteAsync(Guid libraryId)
        {
            var response = await HttpClient.DeleteAsync($"api/Library/{libraryId}");
            response.EnsureSuccessStatusCode();
            await HandleErrorResponse(response);
        }

        public async Task<IPagedList<Library>> GetLibrariesAsync()
        {
            var response = await HttpClient.GetAsync($"api/Library/");
            response.EnsureSuccessStatusCode();
            await HandleErrorResponse(response);

            // The body is read as the concrete PagedList<Library>, which the method hands back
            // through its IPagedList interface.
            var libraries = await response.Content.ReadAsAsync<PagedList<Library>>();
            return libraries;
        }

        public async Task<IEnumerable<MyLibrary>> GetMyLibrariesAsync()
        {
            var response = await HttpClient.GetAsync("api/Library/my");
            response.EnsureSuccessStatusCode();
            await HandleErrorResponse(response);

            var myLibraries = await response.Content.ReadAsAsync<IEnumerable<MyLibrary>>();
            return myLibraries;
        }

        public async Task<Library> CreateAsync(CreateLibraryRequest request)
        {
            var response = await HttpClient.PostAsJsonAsync($"api/Library/", request);
            response.EnsureSuccessStatusCode();
            await HandleErrorResponse(response);

            var library = await response.Content.ReadAsAsync<Library>();
            return library;
        }

        public async Task<Library> UpdateAsync(Guid libraryId, UpdateLibraryRequest request)
        {
            // Sends PATCH with the request serialized as JSON and returns the Library read from
            // the response body.
            var response = await HttpClient.PatchAsJsonAsync($"api/Library/{libraryId}", request);
            response.EnsureSuccessStatusCode();
            await HandleErrorResponse(response);

            var library = await response.Content.ReadAsAsync<Library>();
            return library;
        }

        #endregion Method(s)
    }
}
