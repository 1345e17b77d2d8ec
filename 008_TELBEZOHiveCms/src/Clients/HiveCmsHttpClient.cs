using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
namespace TELBEZO.Hive.Cms.Clients
{
    /// <summary>
    /// This class is an extended version of the HttpClient class that accounts for any provided configurations
    /// </summary>
    public partial class HiveCmsHttpClient : HttpClient
    {
        /// <summary>
        /// The timeout of every request of the client, in minutes; long enough for a search or an upload.
        /// </summary>
        public const int SearchTimeoutInMinutes = 5;

        /// <summary>
        /// Initializes a new instance of the <see cref="HiveCmsHttpClient"/> class that has the same configuration
        ///     as the one defined in the parent (HttpClient) with the additional ability to set the base address.
        /// </summary>
        /// <param name="baseAddress">Base address of the HiveHTTP Client.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HiveCmsHttpClient(string baseAddress)
        {
            // Throws UriFormatException if the address is not absolute, so relative routes
            // elsewhere depend on a full address here.
            // A trailing "/" keeps the address's last path segment when relative routes are resolved against it.
            BaseAddress = new Uri(baseAddress.EndsWith("/") ? baseAddress : baseAddress + "/");
            // The timeout applies to every request sent through this client instance.
            Timeout = TimeSpan.FromMinutes(SearchTimeoutInMinutes);
            // This is a process-wide setting and affects every other connection opened afterwards.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
        }
    }
}
