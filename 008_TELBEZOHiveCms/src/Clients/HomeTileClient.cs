using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;

namespace TELBEZO.Hive.Cms.Clients
{
    /// <summary>
    /// Client for Home Tile endpoints
    /// </summary>
    public class HomeTileClient : ClientBase, IHomeTileClient
    {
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
