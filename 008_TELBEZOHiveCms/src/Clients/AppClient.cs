using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    /// <summary>
    /// These endpoints provide access to applications, such as versions and where to download them
    /// </summary>
    public class AppClient : ClientBase, IAppClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "product/app".
        /// </summary>
        public AppClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "product/app")
        {
        }

        /// <summary>
        /// Returns the newest application version known to the server.
        /// </summary>
        public async Task<Version> GetLatestVersionAsync()
        {
            return await GetClient().GetAsync<Version>("product/app/version");
        }

        /// <summary>
        /// Versions below this value are the ones the server no longer supports, so callers compare
        /// the installed version against it.
        /// </summary>
        public async Task<Version> GetMinimumSupportedVersionAsync()
        {
            return await GetClient().GetAsync<Version>("product/app/minimumsupportedversion");
        }

        public async Task<string> GetDownloadUriAsync()
        {
            // The download link is returned as a raw string and not parsed into a Uri.
            return await GetClient().GetAsync("product/app/downloaduri");
        }

        public Task<Version> GetMinimumSupportedVersion(object user, string toolRootPath, string versionFileName) => GetMinimumSupportedVersionAsync();

        public Task<Version> GetLatestVersion(object user, string toolRootPath, string versionFileName) => GetLatestVersionAsync();

        public Task<string> GetInstallerFile(object user, string toolRootPath, string installerFileName) => GetDownloadUriAsync();
    }
}
