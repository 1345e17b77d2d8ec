// ReSharper disable once CheckNamespace
namespace TELBEZO.Account.WebAPI.Client.Proxies
{
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Data.Models;

    /// <summary>
    /// The API proxy to call the App service.
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global
    public class AppProxy : ProxyBase
    {
        public AppProxy(string key, string baseUri, System.Guid userId)
            : base(key, baseUri, userId)
        {
        }

        public AppProxy(string baseUri, System.Guid userId)
            : this(Global.DesktopAuthenticationType, baseUri, userId)
        {
        }

        /// <summary>
        /// Returns the current version of the application.
        /// </summary>
        /// <returns>Returns product version infomation.</returns>
        public ProductVersion GetVersionNumber()
        {
            // Build the URI elements.
            var servicePath = new List<string> { "version" };
            // Builds "<base>/version/" with no query string.
            var uri = this.UriBuilder.BuildUri(servicePath);

            // Call the Accounts web API HTTP service.
            var response = AccountClient.CreateHttpClient(this.Key, this.UserId).GetAsync(uri).Result;
            // The status is checked before the body is read, so an error response is never
            // deserialized as a ProductVersion.
            this.ValidateSuccessStatus(response);

            // Blocking on .Result wraps any failure in an AggregateException. On a thread with a
            // single-threaded synchronization context this can deadlock.
            return response.Content.ReadAsAsync<ProductVersion>().Result;
        }

        /// <summary>
        /// Returns an asynchronous task for the current version of the application.
        /// </summary>
        /// <returns>Returns product version infomation.</returns>
        public async Task<ProductVersion> GetVersionNumberAsync()
        {
            // Build the URI elements.
            var servicePath = new List<string> { "version" };
            // Same URI and checks as GetVersionNumber, but awaited, so exceptions surface
            // unwrapped.
            var uri = this.UriBuilder.BuildUri(servicePath);

            // Call the Accounts web API HTTP service.
            var response = await AccountClient.CreateHttpClient(this.Key, this.UserId).GetAsync(uri);
            this.ValidateSuccessStatus(response);

            return await response.Content.ReadAsAsync<ProductVersion>();
        }

        /// <summary>
        /// Checks the desktop/service as to whether it is the latest version of the application.
        /// </summary>
        /// <param name="appVersion">The current product version of the application.</param>
        /// <returns>Returns product version infomation.</returns>
        public ProductVersionInfo CheckVersion(ProductVersion appVersion)
        {
            // Build the URI elements.
            var servicePath = new List<string> { "version", "check" };
            // Builds "<base>/version/check/". The version is sent in the POST body as JSON.
            var uri = this.UriBuilder.BuildUri(servicePath);

            // Call the Accounts web API HTTP service.
            var response = AccountClient.CreateHttpClient(this.Key, this.UserId).PostAsJsonAsync(uri, appVersion).Result;
            // The check runs before reading, so a non-success reply never yields a
            // ProductVersionInfo.
            this.ValidateSuccessStatus(response);

            // As in GetVersionNumber, .Result blocks and wraps failures in AggregateException.
            return response.Content.ReadAsAsync<ProductVersionInfo>().Result;
        }

        /// <summary>
        /// Checks the desktop/service as to whether it is the latest version of the application.
        /// </summary>
        /// <param name="appVersion">The current product version of the application.</param>
        /// <returns>Returns product version infomation.</returns>
        public async Task<ProductVersionInfo> CheckVersionAsync(ProductVersion appVersion)
        {
            // Build the URI elements.
            var servicePath = new List<string> { "version", "check" };
            // Async form of CheckVersion with the same path and body.
            var uri = this.UriBuilder.BuildUri(servicePath);

            // Call the Accounts web API HTTP service.
            var response = await AccountClient.CreateHttpClient(this.Key, this.UserId).PostAsJsonAsync(uri, appVersion);
            this.ValidateSuccessStatus(response);

            return await response.Content.ReadAsAsync<ProductVersionInfo>();
        }

        /// <summary>
        /// Returns the download information for the application based on the user's account definition.
        /// </summary>
        /// <returns>Returns product download information.</returns>
        public ProductDownloadInfo GetDownloadInfo()
        {
            // Build the URI elements.
            var servicePath = new List<string> { "version", "download" };
            // Builds "<base>/version/download/". The server picks the result from the key and user
            // id sent as headers, since no parameters are passed.
            var uri = this.UriBuilder.BuildUri(servicePath);

            // Call the Accounts web API HTTP service.
            var response = AccountClient.CreateHttpClient(this.Key, this.UserId).GetAsync(uri).Result;
            // The status is validated before the body is deserialized.
            this.ValidateSuccessStatus(response);

            // This blocks on .Result, so exceptions arrive as AggregateException.
            return response.Content.ReadAsAsync<ProductDownloadInfo>().Result;
        }

        /// <summary>
        /// Returns an asynchronous task with the download information for the application based on the user's account definition.
        /// </summary>
        /// <returns>Returns product download information.</returns>
        public async Task<ProductDownloadInfo> GetDownloadInfoAsync()
        {
            // Build the URI elements.
            var servicePath = new List<string> { "version", "download" };
            // Async form of GetDownloadInfo, using the same path and headers.
            var uri = this.UriBuilder.BuildUri(servicePath);

            // Call the Accounts web API HTTP service.
            var response = await AccountClient.CreateHttpClient(this.Key, this.UserId).GetAsync(uri);
            // The status check runs before the body is read.
            this.ValidateSuccessStatus(response);

            // A body that is empty or not JSON fails here in deserialization, not in the status
            // check.
            return await response.Content.ReadAsAsync<ProductDownloadInfo>();
        }
    }
}
