using System;
using System.Diagnostics;

namespace TELBEZO.Client.Shared
{
    /// <summary>
    /// Switches for the diagnostics of the components.
    /// </summary>
    public static class DebugFlags
    {
        public static bool Component_All { get; set; }
    }

    /// <summary>
    /// Records what went wrong in a component, for the diagnostics.
    /// </summary>
    public static class mf
    {
        public static void BlackBox(string source, Exception exception)
        {
            Trace.TraceError(source + ": " + exception);
        }
    }
}

namespace TELBEZO.Client.Shared.Models
{
    /// <summary>
    /// The error that a local web API answers for a failed request: what failed and why.
    /// </summary>
    public class TelbezoApiError
    {
        public TelbezoApiError()
        {
        }

        public TelbezoApiError(Exception exception)
        {
            Message = exception.Message;
            ExceptionType = exception.GetType().FullName;
        }

        public string Message { get; set; }

        public string ExceptionType { get; set; }
    }
}

namespace TELBEZO.Client.Shared
{
    public static class HttpClientExtensions
    {
        /// <summary>
        /// GETs a resource and reads its JSON body.
        /// </summary>
        public static async System.Threading.Tasks.Task<T> GetJsonAsync<T>(this System.Net.Http.HttpClient client, string requestUri)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(await client.GetStringAsync(requestUri));
        }
    }
}

namespace TELBEZO.Licensing.Client
{
    /// <summary>
    /// The licensing client of a product.
    /// </summary>
    public class LicenseManager
    {
    }
}

namespace TELBEZO.Products.Data
{
    /// <summary>
    /// What is deployed of a product: its id and name, read from the add-in manifest (.addin) in its folder that
    /// names an assembly of that folder.
    /// </summary>
    public class ProductDeploymentData
    {
        public Guid Id { get; private set; }

        public string Name { get; private set; }

        public static ProductDeploymentData LoadFromProductFolder(string productFolderName, string rootFolderPath)
        {
            var data = new ProductDeploymentData { Name = productFolderName };
            foreach (var manifest in System.IO.Directory.GetFiles(rootFolderPath, "*.addin"))
            {
                var addIn = System.Xml.Linq.XElement.Load(manifest).Element("AddIn");
                if (addIn != null && System.IO.File.Exists(System.IO.Path.Combine(rootFolderPath, (string)addIn.Element("Assembly") ?? string.Empty)))
                {
                    data.Id = Guid.Parse((string)addIn.Element("AddInId"));
                    data.Name = (string)addIn.Element("Name");
                    break;
                }
            }
            return data;
        }
    }
}

namespace TELBEZO.Client.Shared.Collections
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// One page of a longer list: its items, and where it stands in the whole list.
    /// </summary>
    public interface IPagedList<T> : IReadOnlyList<T>
    {
        int Page { get; }

        int PageSize { get; }

        int TotalCount { get; }

        int PageCount { get; }
    }

    /// <summary>
    /// A page of items; the service answers it as JSON {items, page, pageSize, totalCount}, read as an object
    /// (not as an array, though it is a list).
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class PagedList<T> : IPagedList<T>
    {
        public PagedList()
        {
        }

        public PagedList(IEnumerable<T> items, int page, int pageSize, int totalCount)
        {
            Items = new List<T>(items ?? new T[0]);
            Page = page;
            PageSize = pageSize;
            TotalCount = totalCount;
        }

        public List<T> Items { get; set; } = new List<T>();

        public int Page { get; set; }

        public int PageSize { get; set; }

        public int TotalCount { get; set; }

        public int PageCount => PageSize <= 0 ? (TotalCount > 0 ? 1 : 0) : (TotalCount + PageSize - 1) / PageSize;

        public int Count => Items.Count;

        public T this[int index] => Items[index];

        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// The number of items in the whole list (TotalCount, by the name the group search reads).
        /// </summary>
        public int TotalItemCount => TotalCount;
    }
}

namespace TELBEZO.Client.Shared
{
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using Newtonsoft.Json;

    public static class HttpClientJsonExtensions
    {
        /// <summary>
        /// Sends a PATCH of the value as a JSON body.
        /// </summary>
        public static Task<HttpResponseMessage> PatchAsJsonAsync<T>(this HttpClient client, string requestUri, T value)
        {
            var request = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri)
            {
                Content = new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json"),
            };
            return client.SendAsync(request);
        }
    }
}

namespace TELBEZO.Client.Shared.Models
{
    using System.IO;

    public static class TransferDurationExtensions
    {
        /// <summary>
        /// The bytes a second that an upload is reckoned to go at (1 MB/s).
        /// </summary>
        public const long NominalBytesPerSecond = 1024 * 1024;

        /// <summary>
        /// The seconds that sending the stream (its length) takes at the nominal rate, at least 1; 0 for no stream.
        /// </summary>
        public static int GetDurationInSeconds(this Stream stream)
        {
            if (stream == null)
            {
                return 0;
            }

            long length = stream.CanSeek ? stream.Length : 0;
            return (int)Math.Max(1, (length + NominalBytesPerSecond - 1) / NominalBytesPerSecond);
        }
    }
}

namespace TELBEZO
{
    using System.Net.Http;
    using System.Threading.Tasks;
    using Newtonsoft.Json;

    /// <summary>
    /// The requests to the CMS (product) server. They are in the root namespace so that every client of it sees them.
    /// </summary>
    public static class ProductServerExtensions
    {
        /// <summary>
        /// GETs the route from the client's server and reads the JSON answer; HttpRequestException when it fails.
        /// </summary>
        public static async Task<T> GetFromProductServerAsync<T>(this HttpClient client, string route)
        {
            using (var response = await client.GetAsync(route).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
        }

        /// <summary>
        /// Sends the prepared message (its body, and the server's address as RequestUri) with the method to the route
        /// under that address; HttpRequestException when the server does not answer with success.
        /// </summary>
        public static async Task<HttpResponseMessage> SendCmsRequestAsync(this HttpRequestMessage message, HttpMethod method, string route)
        {
            message.Method = method;
            if (message.RequestUri != null && message.RequestUri.IsAbsoluteUri)
            {
                string server = message.RequestUri.AbsoluteUri;
                message.RequestUri = new Uri(new Uri(server.EndsWith("/") ? server : server + "/"), route);
            }
            else
            {
                message.RequestUri = new Uri(route, UriKind.RelativeOrAbsolute);
            }

            using (var client = new HttpClient())
            {
                var response = await client.SendAsync(message).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return response;
            }
        }
    }
}
