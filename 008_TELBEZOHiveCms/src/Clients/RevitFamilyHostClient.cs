using TELBEZO.Hive.Cms.Shared.Revit.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    /// <summary>
    /// Class RevitFamilyHostClient.
    /// </summary>
    /// <seealso cref="TELBEZO.Hive.Cms.Clients.ClientBase" />
    /// <seealso cref="TELBEZO.Hive.Cms.Clients.IRevitFamilyHostClient" />
    public class RevitFamilyHostClient : ClientBase, IRevitFamilyHostClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/revitfamilyhost".
        /// </summary>
        public RevitFamilyHostClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/revitfamilyhost")
        {
        }

        /// <summary>
        /// Gets this instance.
        /// </summary>
        /// <returns>A <see cref="T:System.Threading.Tasks.Task" /> representing the asynchronous operation.</returns>
        public async Task<IEnumerable<RevitFamilyHost>> GetAsync()
        {
            // Returns every building-model family host type in one call; the route takes no
            // parameters.
            return await this.GetAsync<IEnumerable<RevitFamilyHost>>($"/api/revitfamilyhost/");
        }

        public Task<IEnumerable<RevitFamilyHost>> GetRevitFamilyHostsAsync() => GetAsync();
    }
}
