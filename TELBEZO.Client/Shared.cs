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
