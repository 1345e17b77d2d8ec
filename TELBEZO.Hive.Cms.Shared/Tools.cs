using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;

namespace TELBEZO.Hive.Cms.Shared
{
    /// <summary>
    /// What a support request says of the machine: the user, the domain, the CPU, the RAM and the
    /// GPU. Each value is read from the system as it is when called; what cannot be read is empty.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// The logged-on user as Windows names it before Windows 2000 (DOMAIN\user): the user's
        /// domain (the machine name for a local account) and user name.
        /// </summary>
        public static (string DomainName, string UserName) GetLegacyWindowsUserData()
        {
            return (Read(() => Environment.UserDomainName), Read(() => Environment.UserName));
        }

        /// <summary>
        /// The machine's fully qualified domain name (host.domain), or the host name when the
        /// machine is in no domain.
        /// </summary>
        public static string GetSystemDomainName()
        {
            return Read(() =>
            {
                var hostName = Dns.GetHostName();
                var domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                // Mono on Linux gives the NIS domain, "(none)" when there is none.
                if (string.IsNullOrEmpty(domainName) || domainName == "(none)" || hostName.EndsWith("." + domainName, StringComparison.OrdinalIgnoreCase))
                {
                    return hostName;
                }

                return hostName + "." + domainName;
            });
        }

        /// <summary>
        /// The current clock speed of the (first) processor, e.g. "2904 MHz".
        /// </summary>
        public static string GetCurrentCPUSpeed()
        {
            var speed = Read(() => Wmi("SELECT CurrentClockSpeed FROM Win32_Processor", "CurrentClockSpeed").FirstOrDefault());
            if (string.IsNullOrEmpty(speed))
            {
                // No WMI (Mono on Linux): the kernel's figure.
                speed = Read(() => ProcValue("/proc/cpuinfo", "cpu MHz"));
                if (double.TryParse(speed, NumberStyles.Float, CultureInfo.InvariantCulture, out var mhz))
                {
                    speed = Math.Round(mhz).ToString(CultureInfo.InvariantCulture);
                }
            }

            return string.IsNullOrEmpty(speed) ? string.Empty : speed + " MHz";
        }

        /// <summary>
        /// The physical memory free and in all, e.g. "11.3 GB free of 31.8 GB".
        /// </summary>
        public static string GetDisplayableRAMMetrics()
        {
            double? totalKb = null;
            double? freeKb = null;

            // Win32_OperatingSystem gives both in KB.
            var total = Read(() => Wmi("SELECT TotalVisibleMemorySize FROM Win32_OperatingSystem", "TotalVisibleMemorySize").FirstOrDefault());
            var free = Read(() => Wmi("SELECT FreePhysicalMemory FROM Win32_OperatingSystem", "FreePhysicalMemory").FirstOrDefault());
            if (string.IsNullOrEmpty(total))
            {
                // No WMI (Mono on Linux): the kernel's figures, also in kB.
                total = Read(() => FirstNumber(ProcValue("/proc/meminfo", "MemTotal")));
                free = Read(() => FirstNumber(ProcValue("/proc/meminfo", "MemAvailable")));
            }

            if (double.TryParse(total, NumberStyles.Float, CultureInfo.InvariantCulture, out var t))
            {
                totalKb = t;
            }

            if (double.TryParse(free, NumberStyles.Float, CultureInfo.InvariantCulture, out var f))
            {
                freeKb = f;
            }

            if (totalKb is null)
            {
                return string.Empty;
            }

            var totalText = ToGb(totalKb.Value);
            return freeKb is null ? totalText : $"{ToGb(freeKb.Value)} free of {totalText}";
        }

        /// <summary>
        /// The names of the video controllers, with their driver versions, separated by "; ".
        /// </summary>
        public static string GetSystemGPUInformation()
        {
            return Read(() =>
            {
                var gpus = new List<string>();
                using (var searcher = new ManagementObjectSearcher("SELECT Name, DriverVersion FROM Win32_VideoController"))
                using (var results = searcher.Get())
                {
                    foreach (var gpu in results)
                    {
                        using (gpu)
                        {
                            var name = gpu["Name"]?.ToString();
                            var driverVersion = gpu["DriverVersion"]?.ToString();
                            if (!string.IsNullOrWhiteSpace(name))
                            {
                                gpus.Add(string.IsNullOrWhiteSpace(driverVersion) ? name : $"{name} (driver {driverVersion})");
                            }
                        }
                    }
                }

                return string.Join("; ", gpus);
            });
        }

        /// <summary>
        /// The values of one property of the WMI objects the query finds, as text.
        /// </summary>
        private static List<string> Wmi(string query, string property)
        {
            var values = new List<string>();
            using (var searcher = new ManagementObjectSearcher(query))
            using (var results = searcher.Get())
            {
                foreach (var result in results)
                {
                    using (result)
                    {
                        var value = result[property]?.ToString();
                        if (!string.IsNullOrEmpty(value))
                        {
                            values.Add(value);
                        }
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// The value of the first "key: value" line of a /proc file with the key; null when the file
        /// or the key is missing.
        /// </summary>
        private static string ProcValue(string path, string key)
        {
            if (!File.Exists(path))
            {
                return null;
            }

            foreach (var line in File.ReadLines(path))
            {
                var colon = line.IndexOf(':');
                if (colon > 0 && line.Substring(0, colon).Trim().Equals(key, StringComparison.Ordinal))
                {
                    return line.Substring(colon + 1).Trim();
                }
            }

            return null;
        }

        private static string FirstNumber(string text) => text?.Split(' ').FirstOrDefault();

        private static string ToGb(double kb) => (kb / (1024 * 1024)).ToString("0.0", CultureInfo.InvariantCulture) + " GB";

        /// <summary>
        /// The value read, or empty when reading it fails (no WMI, no access).
        /// </summary>
        private static string Read(Func<string> read)
        {
            try
            {
                return read() ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
