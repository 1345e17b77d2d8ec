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
            _client = httpClient;
            _authenticationTools = authenticationTools;
            _resource = resource;
        }

        /// <summary>
        /// The HTTP client of the CMS server; its base address is the server's, so routes are relative to it.
        /// </summary>
        protected HttpClient HttpClient => _client;

        /// <summary>
        /// The same HTTP client, under the name the AutoCAD clients use.
        /// </summary>
        protected HttpClient _httpClient => _client;

        /// <summary>
        /// The JSON text serializer of the multipart "json" parts.
        /// </summary>
        protected readonly CmsJsonSerializer _serializer = new CmsJsonSerializer();

        /// <summary>
        /// The client's resource route (relative to the server's address), e.g. "api/v3/session", without a
        /// trailing slash.
        /// </summary>
        protected string ApiClientUrl => _resource;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task DeleteAsync(string uri, IDictionary<string, string> parameters = null)
        {
            // Every request signs in first, so each call pays the authentication round trip.
            await AuthenticateAsync();
            var response = await _client.DeleteAsync(BuildUri(uri, parameters));
            // A delete the server refused is not taken for done: it throws, and the search screen keeps the content in its results.
            response.EnsureSuccessStatusCode();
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

            var response = await _client.SendAsync(new HttpRequestMessage(new HttpMethod("PATCH"), BuildUri(uri, parameters)) { Content = new StringContent(json, Encoding.UTF8, "application/json") });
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
            var response = await _client.PostAsync(BuildUri(uri, parameters), new StringContent(json, Encoding.UTF8, "application/json"));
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
            var response = await _client.PutAsync(BuildUri(uri, parameters), new StringContent(json, Encoding.UTF8, "application/json"));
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

        /// <summary>
        /// POSTs data as JSON and reads the JSON reply as T; a failed status throws (HandleErrorResponse).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<T> PostAsJsonAsync<T>(string uri, object data)
        {
            return await SendAndProcessResponse<T>(HttpMethod.Post, uri, data);
        }

        /// <summary>
        /// PUTs data as JSON and reads the JSON reply as T; a failed status throws (HandleErrorResponse).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<T> PutAsJsonAsync<T>(string uri, object data)
        {
            return await SendAndProcessResponse<T>(HttpMethod.Put, uri, data);
        }

        /// <summary>
        /// POSTs a file stream with its request as one multipart/form-data body: the part "json" holds the
        /// request as JSON (Stream members left out), the part "file" the stream from its current position,
        /// named fileName (or the file stream's own name).
        /// The JSON reply is read as T; a failed status throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<T> PostAsStreamAsync<T>(string uri, Stream stream, object request, string fileName = null)
        {
            await AuthenticateAsync();

            using (var content = new MultipartFormDataContent())
            {
                content.Add(new StringContent(_serializer.Serialize(request), Encoding.UTF8, "application/json"), "json");
                var fileContent = new StreamContent(new NonClosingStream(stream));
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                fileName = fileName ?? (stream as FileStream)?.Name;
                if (fileName != null)
                    content.Add(fileContent, "file", Path.GetFileName(fileName));
                else
                    content.Add(fileContent, "file");

                using (var response = await _client.PostAsync(uri, content))
                {
                    return await ProcessResponse<T>(response);
                }
            }
        }

        /// <summary>
        /// Sends a request (a JSON body when data is not null) and reads the JSON reply as T; a failed status
        /// throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<T> SendAndProcessResponse<T>(HttpMethod method, string uri, object data = null)
        {
            await AuthenticateAsync();

            using (var request = CreateJsonRequest(method, uri, data))
            using (var response = await _client.SendAsync(request))
            {
                return await ProcessResponse<T>(response);
            }
        }

        /// <summary>
        /// As SendAndProcessResponse: a request with an optional JSON body, its JSON reply read as T.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Task<T> ExecuteRequest<T>(HttpMethod method, string uri, object data = null)
        {
            return SendAndProcessResponse<T>(method, uri, data);
        }

        /// <summary>
        /// Sends a request with an optional JSON body; the reply is only checked (a failed status throws).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task ExecuteRequest(HttpMethod method, string uri, object data = null)
        {
            await AuthenticateAsync();

            using (var request = CreateJsonRequest(method, uri, data))
            using (var response = await _client.SendAsync(request))
            {
                await ProcessResponse(response);
            }
        }

        /// <summary>
        /// Checks the reply (a failed status throws) and reads its JSON body as T; an empty body gives default(T).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<T> ProcessResponse<T>(HttpResponseMessage response)
        {
            await HandleErrorResponse(response);
            var json = response.Content == null ? null : await response.Content.ReadAsStringAsync();
            return _serializer.Deserialize<T>(json);
        }

        /// <summary>
        /// Checks the reply: a failed status throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task ProcessResponse(HttpResponseMessage response)
        {
            await HandleErrorResponse(response);
        }

        /// <summary>
        /// Throws HttpRequestException for a non-success status, with the status and the reply's text;
        /// does nothing for a success status.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task HandleErrorResponse(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode) return;

            var body = response.Content == null ? null : await response.Content.ReadAsStringAsync();
            throw new HttpRequestException($"{response.RequestMessage?.Method} {response.RequestMessage?.RequestUri} failed: {(int)response.StatusCode} ({response.ReasonPhrase}). {body}".TrimEnd());
        }

        /// <summary>
        /// Adds each file as a part of the multipart content: the file's contents (read when the content is
        /// sent, closed with it) under the part name given, or under the file's name when name is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UploadFileManager(MultipartFormDataContent content, IEnumerable<string> filePaths, string name)
        {
            foreach (var filePath in filePaths)
            {
                var fileName = Path.GetFileName(filePath);
                var fileContent = new StreamContent(File.OpenRead(filePath));
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                content.Add(fileContent, name ?? fileName, fileName);
            }
        }

        /// <summary>
        /// A request carrying data as JSON, sent by SendCmsRequestAsync(method, route).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected CmsRequestMessage GetHttpRequestMessage(object data)
        {
            return new CmsRequestMessage(this, data);
        }

        /// <summary>
        /// The CMS server's client for calls that need no sign-in (e.g. the version check before signing in).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected CmsClient GetClient()
        {
            return new CmsClient(this);
        }

        /// <summary>
        /// Signs in (as every request does) and gives the CMS server's client.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task<CmsClient> GetCmsClientAsync()
        {
            await AuthenticateAsync();
            return new CmsClient(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private HttpRequestMessage CreateJsonRequest(HttpMethod method, string uri, object data)
        {
            var request = new HttpRequestMessage(method, uri);
            if (data != null)
                request.Content = new StringContent(_serializer.Serialize(data), Encoding.UTF8, "application/json");
            return request;
        }

        /// <summary>
        /// GETs of the CMS server (the "product" routes: app versions, home tiles) through the client's
        /// HttpClient.
        /// </summary>
        protected sealed class CmsClient
        {
            private readonly ClientBase _owner;

            internal CmsClient(ClientBase owner)
            {
                _owner = owner;
            }

            /// <summary>
            /// GETs route and reads its JSON reply as T; a failed status throws.
            /// </summary>
            public async Task<T> GetAsync<T>(string route)
            {
                using (var response = await _owner._client.GetAsync(route))
                {
                    return await _owner.ProcessResponse<T>(response);
                }
            }

            /// <summary>
            /// GETs route and gives its reply as text (a JSON string reply is unquoted); a failed status throws.
            /// </summary>
            public async Task<string> GetAsync(string route)
            {
                using (var response = await _owner._client.GetAsync(route))
                {
                    await _owner.HandleErrorResponse(response);
                    var text = await response.Content.ReadAsStringAsync();
                    return text.TrimStart().StartsWith("\"") ? _owner._serializer.Deserialize<string>(text) : text;
                }
            }

            /// <summary>
            /// As GetAsync&lt;T&gt;: the product routes are on the same CMS server.
            /// </summary>
            public Task<T> GetFromProductServerAsync<T>(string route)
            {
                return GetAsync<T>(route);
            }
        }

        /// <summary>
        /// A request whose JSON body is set when it is made; SendCmsRequestAsync sends it with a verb and route.
        /// </summary>
        protected sealed class CmsRequestMessage : HttpRequestMessage
        {
            private readonly ClientBase _owner;

            internal CmsRequestMessage(ClientBase owner, object data)
            {
                _owner = owner;
                if (data != null)
                    Content = new StringContent(owner._serializer.Serialize(data), Encoding.UTF8, "application/json");
            }

            /// <summary>
            /// Signs in, sends this request as method to route (relative to the server's address) and checks the
            /// reply: a failed status throws.
            /// </summary>
            public async Task SendCmsRequestAsync(HttpMethod method, string route)
            {
                Method = method;
                RequestUri = new Uri(route, UriKind.RelativeOrAbsolute);
                await _owner.AuthenticateAsync();
                using (this)
                using (var response = await _owner._client.SendAsync(this))
                {
                    await _owner.HandleErrorResponse(response);
                }
            }
        }

        /// <summary>
        /// Keeps the caller's stream open when the request's content is disposed.
        /// </summary>
        private sealed class NonClosingStream : Stream
        {
            private readonly Stream _inner;

            public NonClosingStream(Stream inner) { _inner = inner; }

            public override bool CanRead => _inner.CanRead;
            public override bool CanSeek => _inner.CanSeek;
            public override bool CanWrite => false;
            public override long Length => _inner.Length;
            public override long Position { get => _inner.Position; set => _inner.Position = value; }
            public override void Flush() { }
            public override int Read(byte[] buffer, int offset, int count) => _inner.Read(buffer, offset, count);
            public override long Seek(long offset, SeekOrigin origin) => _inner.Seek(offset, origin);
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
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
        public async Task<T> DeserializeJson<T>(Stream stream)
        {
            using (var sr = new StreamReader(stream))
            using (var textReader = new JsonTextReader(sr) { CloseInput = false })
            {
                return JsonSerializer.CreateDefault().Deserialize<T>(textReader);
            }
        }
    }
    /// <summary>
    /// The clients' JSON text (de)serializer (Json.NET): Stream members are left out of what is sent (the
    /// streams travel as their own parts), versions are read and written as text such as "1.2.3.4", and an
    /// empty reply reads as default(T).
    /// </summary>
    public class CmsJsonSerializer
    {
        private readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new NoStreamContractResolver(),
            Converters = { new Newtonsoft.Json.Converters.VersionConverter() },
        };

        public string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, _settings);
        }

        public T Deserialize<T>(string json)
        {
            return string.IsNullOrWhiteSpace(json) ? default(T) : JsonConvert.DeserializeObject<T>(json, _settings);
        }

        private sealed class NoStreamContractResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (typeof(Stream).IsAssignableFrom(property.PropertyType))
                    property.ShouldSerialize = _ => false;
                return property;
            }
        }
    }
}
