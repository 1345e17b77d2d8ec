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
