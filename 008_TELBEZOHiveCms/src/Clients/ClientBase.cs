using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using TELBEZO.Authentication;
using TELBEZO.Authentication.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TELBEZO.Hive.Cms.Clients
{
    public class ClientBase
    {
        private readonly IAuthenticationTools _authenticationTools;
        private readonly HttpClient _client;

        private readonly string _resource;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ClientBase(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools, string resource)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task DeleteAsync(string uri, IDictionary<string, string> parameters = null)
        {
            // Every request signs in first, so each call pays the authentication round trip.
            await AuthenticateAsync();
            var response = await _client.DeleteAsync(BuildUri(uri, parameters));
        }

        /// <summary>
        /// The authenticate flag lets calls that need no sign-in skip it. The response status is
        /// not checked here, so an error body is parsed as T.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<T> GetAsync<T>(string uri = null, IDictionary<string, string> parameters = null, bool authenticate = true)
        {
            if (authenticate) await AuthenticateAsync();

            var response = await _client.GetAsync(BuildUri(uri, parameters));
            return await DeserializeJson<T>(await response.Content.ReadAsStreamAsync());
        }

        /// <summary>
        /// The whole body is buffered in memory, so large downloads cost their full size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<byte[]> GetBytesAsync(string uri = null, IDictionary<string, string> parameters = null, bool authenticate = true)
        {
            if (authenticate) await AuthenticateAsync();

            var response = await _client.GetAsync(BuildUri(uri, parameters));
            var stream = await response.Content.ReadAsStreamAsync();
            var ms = new MemoryStream();
            await stream.CopyToAsync(ms);
            ms.Position = 0;
            return ms.ToArray();
        }

        /// <summary>
        /// Reports success as a bool instead of throwing, so a missing resource gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<bool> HeadAsync(string uri = null, IDictionary<string, string> parameters = null)
        {
            await AuthenticateAsync();

            var response = await _client.SendAsync(new HttpRequestMessage(HttpMethod.Head, BuildUri(uri, parameters)));
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Always validates the response, so a non-success status throws before any body is parsed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<T> PatchAsync<T>(string uri, object data = null, IDictionary<string, string> parameters = null)
        {
            var response = await PatchAsync(uri, data, parameters);
            return await DeserializeJson<T>(await response.Content.ReadAsStreamAsync());
        }

        /// <summary>
        /// When validateResponse is true, a non-success status throws HttpRequestException. When it
        /// is false, the caller gets the response to inspect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<HttpResponseMessage> PatchAsync(string uri, object data = null, IDictionary<string, string> parameters = null, bool validateResponse = true)
        {
            await AuthenticateAsync();
            
            // A null data serializes to the JSON text "null", so a body is always sent.
            var json = JsonConvert.SerializeObject(data);

            var response = await _client.SendAsync(new HttpRequestMessage(new HttpMethod("PATCH"), BuildUri(uri, parameters)) { Content = new StringContent(json) });
            if (validateResponse) response.EnsureSuccessStatusCode();
            return response;
        }

        /// <summary>
        /// Always validates the response before parsing, as the PATCH overload does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<T> PostAsync<T>(string uri = null, object data = null, IDictionary<string, string> parameters = null)
        {
            var response = await PostAsync(uri, data, parameters);
            return await DeserializeJson<T>(await response.Content.ReadAsStreamAsync());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<HttpResponseMessage> PostAsync(string uri = null, object data = null, IDictionary<string, string> parameters = null, bool validateResponse = true)
        {
            await AuthenticateAsync();

            var json = JsonConvert.SerializeObject(data);
            var response = await _client.PostAsync(BuildUri(uri, parameters), new StringContent(json));
            if (validateResponse) response.EnsureSuccessStatusCode();
            return response;
        }
        /// <summary>
        /// Always validates the response before parsing, as the PATCH overload does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<T> PutAsync<T>(string uri, object data = null, IDictionary<string, string> parameters = null)
        {
            var response = await PutAsync(uri, data, parameters);
            return await DeserializeJson<T>(await response.Content.ReadAsStreamAsync());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<HttpResponseMessage> PutAsync(string uri, object data, IDictionary<string, string> parameters = null, bool validateResponse = true)
        {
            await AuthenticateAsync();

            var json = JsonConvert.SerializeObject(data);
            var response = await _client.PutAsync(BuildUri(uri, parameters), new StringContent(json));
            if (validateResponse) response.EnsureSuccessStatusCode();
            return response;
        }

        /// <summary>
        /// Always validates the response before parsing the JSON reply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<T> PutAsStreamAsync<T>(string uri, MemoryStream ms, IDictionary<string, string> parameters = null)
        {
            var response = await PutAsStreamAsync(uri, ms, parameters);
            return await DeserializeJson<T>(await response.Content.ReadAsStreamAsync());
        }

        /// <summary>
        /// Sends the stream as the raw request body. The declared length is the whole stream, so
        /// the caller should leave it at position 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<HttpResponseMessage> PutAsStreamAsync(string uri, MemoryStream ms, IDictionary<string, string> parameters = null, bool validateResponse = true)
        {
            await AuthenticateAsync();

            var content = new StreamContent(ms);
            // Content-Length comes from the total stream length, not from the bytes left after the
            // current position.
            content.Headers.ContentLength = ms.Length;
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");


            var response = await _client.PutAsync(BuildUri(uri, parameters), content);
            if (validateResponse) response.EnsureSuccessStatusCode();
            return response;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task AuthenticateAsync()
        {
            AuthenticationResult authenticationResult = await _authenticationTools.Authenticate();
        }

        /// <summary>
        /// Appends each pair in dictionary order, first after "?" and the rest after "&amp;", with
        /// keys and values as given. For example, "items" with {a:1, b:2} gives
        /// "items?a=1&amp;b=2". A null dictionary returns the uri unchanged, and an empty one adds
        /// nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BuildUri(string uri, IDictionary<string, string> parameters)
        {
            if (parameters == null) return uri;

            var joiner = "?";
            foreach (var kvp in parameters)
            {
                uri += joiner + kvp.Key + "=" + kvp.Value;
                joiner = "&";
            }
            return uri;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task ReAuthenticate()
        {
            await _authenticationTools.Authenticate(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SerializeJson(MemoryStream s, object value)
        {
            // A BOM-less UTF-8 writer with leaveOpen true. Disposing it flushes the JSON into s
            // but keeps the caller's stream open for reading back.
            using (StreamWriter sw = new StreamWriter(s, new UTF8Encoding(false), 1024, true))
            using (JsonTextWriter textWriter = new JsonTextWriter(sw) { Formatting = Formatting.None })
            {
                switch (value)
                {
                    // A null value is written as the JSON literal null, not as empty output.
                    case null:
                        textWriter.WriteNull();
                        return;

                    default:
                        JsonSerializer.CreateDefault().Serialize(textWriter, value);
                        return;
                }
            }
        }

        /// <summary>
        /// Deserializes with default Json.NET settings. Disposing the StreamReader closes s even
        /// though CloseInput is false on the JSON reader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<T> DeserializeJson<T>(Stream s)
        {
            using (var sr = new StreamReader(s))
            using (var textReader = new JsonTextReader(sr) { CloseInput = false })
            {
                return JsonSerializer.CreateDefault().Deserialize<T>(textReader);
            }
        }
    }
}
