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
    /// What is deployed of a product.
    /// </summary>
    public class ProductDeploymentData
    {
    }
}
