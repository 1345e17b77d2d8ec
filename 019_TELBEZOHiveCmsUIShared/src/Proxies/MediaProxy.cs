using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.UI.Shared.Proxies
{
    /// <summary>
    /// The way to the local web APIs of the design-application add-ins (the "dock server"): each call gets an
    /// HttpClient addressed at the add-in's base address that asks for JSON.
    /// </summary>
    public static class MediaProxy
    {
        /// <summary>
        /// The add-in's local API: its base address and the access token sent with each call.
        /// </summary>
        public static AccessTokenProxy DockServerAccessToken { get; } = new AccessTokenProxy();
    }

    /// <summary>
    /// A base address and an optional bearer token, and the handler that makes the calls with them.
    /// </summary>
    public class AccessTokenProxy
    {
        public AccessTokenProxy()
        {
            ApiHandler = new ApplicationApiHandler(this);
        }

        /// <summary>
        /// Where relative links of the calls are resolved (e.g. http://localhost:12345/). Absolute links are used as given.
        /// </summary>
        public Uri BaseAddress { get; set; }

        /// <summary>
        /// Sent as "Authorization: Bearer ..." when set.
        /// </summary>
        public string AccessToken { get; set; }

        public ApplicationApiHandler ApiHandler { get; }

        public void Configure(string baseAddress, string accessToken = null)
        {
            BaseAddress = string.IsNullOrEmpty(baseAddress) ? null : new Uri(baseAddress.EndsWith("/") ? baseAddress : baseAddress + "/");
            AccessToken = accessToken;
        }
    }

    /// <summary>
    /// Makes one call to the add-in's API with a client built for it.
    /// </summary>
    public class ApplicationApiHandler
    {
        private readonly AccessTokenProxy _proxy;

        public ApplicationApiHandler(AccessTokenProxy proxy)
        {
            _proxy = proxy ?? throw new ArgumentNullException(nameof(proxy));
        }

        /// <summary>
        /// How long one call may take (Revit can be busy for a while loading a family).
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Builds the client the calls get: base address, JSON accepted, bearer token when there is one.
        /// </summary>
        public HttpClient CreateClient()
        {
            var client = new HttpClient { Timeout = Timeout };
            if (_proxy.BaseAddress != null)
                client.BaseAddress = _proxy.BaseAddress;
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (!string.IsNullOrEmpty(_proxy.AccessToken))
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _proxy.AccessToken);
            return client;
        }

        /// <summary>
        /// Runs the call and hands back its response (read in full, so it outlives the client); the caller disposes it.
        /// </summary>
        public async Task<HttpResponseMessage> InvokeApplicationCallInternalAsync(Func<HttpClient, Task<HttpResponseMessage>> call)
        {
            if (call == null)
                throw new ArgumentNullException(nameof(call));

            using (var client = CreateClient())
            {
                var response = await call(client).ConfigureAwait(false);
                if (response?.Content != null)
                    await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);
                return response;
            }
        }

        /// <summary>
        /// Runs the call, gives the response to <paramref name="onResponse"/> (e.g. to check its status), then disposes it.
        /// </summary>
        public async Task InvokeApplicationCallAsync(Func<HttpClient, Task<HttpResponseMessage>> call, Action<HttpResponseMessage> onResponse = null)
        {
            using (var response = await InvokeApplicationCallInternalAsync(call).ConfigureAwait(false))
            {
                onResponse?.Invoke(response);
            }
        }

        /// <summary>
        /// Runs the call and reads its JSON body as <typeparamref name="T"/>; a failure status throws.
        /// </summary>
        public async Task<T> InvokeApplicationCallAsync<T>(Func<HttpClient, Task<HttpResponseMessage>> call)
        {
            using (var response = await InvokeApplicationCallInternalAsync(call).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return string.IsNullOrEmpty(json) ? default(T) : Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
            }
        }
    }
}
