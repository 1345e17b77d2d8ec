using TELBEZO.Hive.Cms.Shared.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    /// <seealso cref="TELBEZO.Hive.Cms.Clients.ClientBase" />
    /// <seealso cref="TELBEZO.Hive.Cms.Clients.IFileExtensionClient" />
    public class FileExtensionClient : ClientBase, IFileExtensionClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/fileextension".
        /// </summary>
        public FileExtensionClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/fileextension")
        {
        }

        /// <summary>
        /// Gets this instance.
        /// </summary>
        /// <returns>A <see cref="Task" /> representing the asynchronous operation.</returns>
        public async Task<List<string>> GetAsync()
        {
            // Fetches the list of allowed file extension strings from the server; the list is not
            // filtered or changed here.
            return await this.GetAsync<List<string>>("/api/fileextension/");
        }

        public Task<List<string>> ReadFileExtensionsAsync() => GetAsync();
    }
}
