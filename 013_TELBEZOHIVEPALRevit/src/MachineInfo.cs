using System;
using System.Management;

namespace TELBEZO.HIVE.PAL.Revit
{
    /// <summary>
    /// The machine's parts under the names that the Revit data service reads: the ones that WorksetInfo.cs reads
    /// already, and the BIOS, processor, operating system and memory slots. Without WMI (Mono has none) the WMI
    /// readings are null, or 0 slots.
    /// </summary>
    internal static partial class MachineInfo
    {
        internal static string GetMACAddress() => GetRegisteredMacAddress();

        internal static string GetIPAddress() => GetLocalIPAddress();

        internal static string GetHdd() => GetHashDiskId();

        internal static string GetMotherboard() => GetMotherboardName();

        internal static string GetVideo() => GetVideoCardName();

        internal static string GetOperatingSystem() => Environment.OSVersion.VersionString;

        internal static string GetCpu() => ReadWmi("SELECT Name FROM Win32_Processor", "Name");

        internal static string GetBios() => ReadWmi("SELECT Manufacturer, SMBIOSBIOSVersion FROM Win32_BIOS", "Manufacturer", "SMBIOSBIOSVersion");

        internal static int GetSlots()
        {
            string slots = ReadWmi("SELECT MemoryDevices FROM Win32_PhysicalMemoryArray", "MemoryDevices");
            return int.TryParse(slots, out int count) ? count : 0;
        }

        /// <summary>
        /// The first instance's properties, joined by spaces; null when WMI cannot be read.
        /// </summary>
        private static string ReadWmi(string query, params string[] properties)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(query))
                {
                    foreach (ManagementObject item in searcher.Get())
                    {
                        return string.Join(" ", Array.ConvertAll(properties, p => Convert.ToString(item[p]))).Trim();
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
