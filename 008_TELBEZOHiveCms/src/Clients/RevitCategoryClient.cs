/*
 * Fetches the list of Revit categories from the CMS server as one JSON array, and both public
 * methods issue the same GET.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Client.Shared;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    public class RevitCategoryClient : ClientBase, IRevitCategoryClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/Revit/Categories".
        /// </summary>
        public RevitCategoryClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/Revit/Categories")
        {
        }

        #region Method(s)

        public async Task<IEnumerable<RevitCategory>> GetAsync()
        {
            var response = await HttpClient.GetAsync("api/Revit/Categories/");
            response.EnsureSuccessStatusCode();
            await HandleErrorResponse(response);

            // The body is read as a sequence of RevitCategory, and a non-success status has
            // already thrown at EnsureSuccessStatusCode.
            var revitCategories = await response.Content.ReadAsAsync < IEnumerable<RevitCategory>>();
            return revitCategories;
        }

        /// <summary>
        /// Alias of GetAsync, so both members send the identical request and return the same
        /// result.
        /// </summary>
        public Task<IEnumerable<RevitCategory>> GetRevitCategories() => GetAsync();

        #endregion
    }
}
