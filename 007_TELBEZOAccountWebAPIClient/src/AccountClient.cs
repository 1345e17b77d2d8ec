namespace TELBEZO.Account.WebAPI.Client
{
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;

    /// <summary>
    /// Static class to return an HttpClient.
    /// </summary>
    internal static class AccountClient
    {
        /// <summary>
        /// Returns an HTTP client.
        /// </summary>
        /// <param name="accountsPlatformKey">The accounts platform key required for accessing the Accounts web API service.</param>
        /// <param name="userId">The user ID for the person using the Accounts platform.</param>
        /// <returns>An http client.</returns>
        /// <exception cref="ArgumentNullException">If the key is null or empty.</exception>
        internal static HttpClient CreateHttpClient(string accountsPlatformKey, Guid userId)
        {
            if (string.IsNullOrWhiteSpace(accountsPlatformKey))
            {
                throw new ArgumentNullException(nameof(accountsPlatformKey));
            }

            // The base address is fixed here. Absolute uris from AccountsUriBuilder override it,
            // while relative ones resolve against this host and port.
            Uri baseAddress = new Uri("http://localhost:53701/");
            var client = new HttpClient { BaseAddress = baseAddress };
            // Clearing first leaves application/json as the only Accept value, so responses are
            // requested as JSON for ReadAsAsync.
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The key is used as the whole Authorization scheme with no parameter, so it must be a
            // valid header token. A key with spaces throws when the header value is built.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(accountsPlatformKey);
            // The Guid is sent in its default "D" format, so Guid.Empty is sent as well, with no
            // check.
            client.DefaultRequestHeaders.Add(Global.UserIdHeader, userId.ToString());
            // A new client is made on every call and ownership passes to the caller. The proxies
            // never dispose it.
            return client;
        }
    }
}
