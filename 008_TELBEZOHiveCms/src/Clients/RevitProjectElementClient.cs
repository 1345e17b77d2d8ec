/*
 * Sends one project-element upsert to the CMS server as a JSON POST and reads nothing from the
 * reply beyond the status checks.
 */
using System.Net.Http;
using System.Threading.Tasks;

using TELBEZO.Hive.Cms.Shared.Revit.Requests;
using TELBEZO.Client.Shared;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    public class RevitProjectElementClient : ClientBase, IRevitProjectElementClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/RevitProjectElement".
        /// </summary>
        public RevitProjectElementClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/RevitProjectElement")
        {
        }

        #region Method(s)

        public async Task UpsertAsync(UpsertRevitProjectElementRequest request)
        {
            // PostAsJsonAsync serializes the request, and a non-success status throws at the next
            // line before HandleErrorResponse runs.
            var response = await HttpClient.PostAsJsonAsync($"api/RevitProjectElement/", request);
            response.EnsureSuccessStatusCode();
            await HandleErrorResponse(response);
        }

        #endregion
    }
}
