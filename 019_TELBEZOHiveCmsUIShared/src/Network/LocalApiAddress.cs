using System;
using System.Globalization;
using System.Net.NetworkInformation;

namespace TELBEZO.Hive.Cms.UI.Shared.Network
{
    /// <summary>
    /// Where the local web API of a design-application add-in listens: http://localhost:{port}/, the port derived from
    /// the process id (HiveCmsServiceHelper.ProcessToPortConverter).
    /// </summary>
    public static class LocalApiAddress
    {
        public static string ForProcess(int processId)
            => string.Format(CultureInfo.InvariantCulture, "http://localhost:{0}/", HiveCmsServiceHelper.ProcessToPortConverter(processId));

        /// <summary>
        /// Whether something listens on the port of that process's API on this machine.
        /// </summary>
        public static bool IsListening(int processId)
        {
            var port = HiveCmsServiceHelper.ProcessToPortConverter(processId);
            try
            {
                foreach (var endpoint in IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners())
                {
                    if (endpoint.Port == port)
                        return true;
                }
            }
            catch (NetworkInformationException)
            {
            }
            return false;
        }
    }
}
