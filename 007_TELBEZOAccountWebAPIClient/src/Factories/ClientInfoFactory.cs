using TELBEZO.Account.Data.Models;
using System;
using System.Net;
using System.Net.Sockets;

namespace TELBEZO.Account.WebAPI.Client.Factories
{
    /// <summary>
    /// Encapsulates the instantiation of <see cref="ClientInfo"/> from the client side.
    /// </summary>
    public static class ClientInfoFactory
    {
        /// <summary>
        /// Creates a new instance of <see cref="ClientInfo"/> based parameters and system information.
        /// </summary>
        /// <param name="productId">The identifier of the product containing the client.</param>
        /// <param name="productVersion">The version of the program containing the client.</param>
        /// <returns>The new instance of <see cref="ClientInfo"/>.</returns>
        public static ClientInfo CreateInstance(int productId, ProductVersion productVersion)
        {
            var machineInfo = createMachineInfo();

            var clientInfo = new ClientInfo(productId, productVersion, machineInfo);

            return clientInfo;
        }

        /// <summary>
        /// Creates a new instance of <see cref="MachineInfo"/> based on system information.
        /// </summary>
        /// <returns>The new instance of <see cref="MachineInfo"/>.</returns>
        private static MachineInfo createMachineInfo()
        {
            var machineInfo = new MachineInfo();

            // Each detail is read in its own try so one failure (lookup error, permission) leaves
            // only that property unset and the others still filled; callers get a MachineInfo in
            // every case.
            try
            {
                // DomainName is empty on a machine that belongs to no domain.
                machineInfo.DomainName = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
            }
            catch { }

            try
            {
                machineInfo.Name = Environment.MachineName;
            }
            catch { }

            try
            {
                machineInfo.UserName = Environment.UserName;
            }
            catch { }

            try
            {
                // A DNS failure from the lookup is swallowed here, leaving IpAddress unset.
                machineInfo.IpAddress = getIpAddress();
            }
            catch { }

            return machineInfo;
        }

        /// <summary>
        /// Resolves this host's own name through DNS and returns the first IPv4 address in list
        /// order; IPv6 entries are skipped. Returns null when the host has only IPv6 addresses.
        /// </summary>
        private static string getIpAddress()
        {
            foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            return null;
        }
    }
}
