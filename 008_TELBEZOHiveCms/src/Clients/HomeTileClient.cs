using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    /// <summary>
    /// Client for Home Tile endpoints
    /// </summary>
    public class HomeTileClient : ClientBase, IHomeTileClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "HomeTile".
        /// </summary>
        public HomeTileClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "HomeTile")
        {
        }

        /// <summary>
        /// Get async.
        /// </summary>
        /// <returns>The asynchronous task.</returns>
        public async Task<IEnumerable<HomeTile>> GetAsync()
        {
            // The route is relative, so it resolves against the client's base address.
            var route = $"HomeTile";
            var client = await GetCmsClientAsync();
            return await client.GetFromProductServerAsync<IEnumerable<HomeTile>>(route);
        }

        public Task<IEnumerable<HomeTile>> GetHomeTilesAsync() => GetAsync();

        /// <summary>
        /// Replaces the tile with the given id using a PUT of the serialized request.
        /// </summary>
        public async Task SaveAsync(System.Guid homeTileId, UpdateHomeTileRequest request)
        {
            // The id is formatted with the Guid default "D" form, for example
            // 00000000-0000-0000-0000-000000000000.
            var route = $"HomeTile/{homeTileId}";
            var message = GetHttpRequestMessage(request);
            await message.SendCmsRequestAsync(HttpMethod.Put, route);
        }
    }
}
