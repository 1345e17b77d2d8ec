/*
 * Reads hardware and network details of the local Windows machine through WMI queries and the .NET
 * networking classes, and turns them into short strings or whole numbers; alongside sits a plain
 * holder for workset counters. Each MachineInfo method stands alone, shares no state with the
 * others and can be called in any order. Every method catches its own failures and returns a fixed
 * fallback text, "-", an empty string or 0, so a caller always gets a value instead of an
 * exception. Where a query yields several instances, a method keeps the first or the last one, or
 * sorts and joins all of them with " | ", and several methods cap their text at 32 or 254
 * characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net;
using System.Text.RegularExpressions;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Events;
using System.Security.Principal;
using TELBEZO.Analytics.Client;
using System.Diagnostics.Contracts;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using TELBEZO.Products.Data;
using TELBEZO.PAL.Shared;
using System.Diagnostics.Eventing.Reader;
using TELBEZO.Analytics.Shared;
using TELBEZO.Authentication.Shared;
using TELBEZO.Analytics.Shared.Models;

namespace TELBEZO.HIVE.PAL.Revit
{
    /// <summary>
    /// Holds the active workset name and, for family, standard, user and view worksets, one open
    /// count and one edit count each; no logic runs here, so the values are whatever the code that
    /// fills it assigns.
    /// </summary>
    public class WorksetInfo
    {
        private string _activeWorksetName;
        private int _familyWorksetOpenCt;
        private int _familyWorksetEditCt;
        private int _standardWorksetOpenCt;
        private int _standardWorksetEditCt;
        private int _userWorksetOpenCt;
        private int _userWorksetEditCt;
        private int _viewWorksetOpenCt;
        private int _viewWorksetEditCt;
        
        public string ActiveWorksetName { get { return _activeWorksetName; } set { _activeWorksetName = value; } }
        public int FamilyWorksetOpenCt { get { return _familyWorksetOpenCt; } set { _familyWorksetOpenCt = value; } }
        public int FamilyWorksetEditCt { get { return _familyWorksetEditCt; } set { _familyWorksetEditCt = value; } }
        public int StandardWorksetOpenCt { get { return _standardWorksetOpenCt; } set { _standardWorksetOpenCt = value; } }
        public int StandardWorksetEditCt { get { return _standardWorksetEditCt; } set { _standardWorksetEditCt = value; } }
        public int UserWorksetOpenCt { get { return _userWorksetOpenCt; } set { _userWorksetOpenCt = value; } }
        public int UserWorksetEditCt { get { return _userWorksetEditCt; } set { _userWorksetEditCt = value; } }
        public int ViewWorksetOpenCt { get { return _viewWorksetOpenCt; } set { _viewWorksetOpenCt = value; } }
        public int ViewWorksetEditCt { get { return _viewWorksetEditCt; } set { _viewWorksetEditCt = value; } }
    }
    
        internal static partial class MachineInfo
        {
          
            
            internal static string GetHashDiskId()
            {
                try
                {
                    // The WMI path string is built by concatenating the index 0 onto the class
                    // path.
                    ManagementClass mangnmt = new ManagementClass("Win32_DiskDrive.Index=" + 0);
                    ManagementObjectCollection mcol = mangnmt.GetInstances();

                    string result = string.Empty;
                    // Only the first instance returned is read, and the loop breaks right away; if
                    // there is none, the result stays empty and an empty string is returned.
                    foreach (ManagementObject strt in mcol)
                    {

                        result = strt.Properties["model"].Value.ToString();

                        break;
                    }
                    // Caps the text at 32 characters, so a 40-character model string keeps only
                    // its first 32.
                    if (result.Length > 32)
                    {
                        result = result.Substring(0, 32);
                    }
                    return result;
                }
                catch
                {
                    return "WMI buggy";
                }
            }
            
            internal static string GetNetworkMacAddress()
            {
                try
                {
                    // Despite the method name, it collects each adapter's Description and Speed
                    // rather than any address.
                    double speed = 0.0;
                    string name = string.Empty;
                    string line = string.Empty;
                    string all = string.Empty;
                    using (ManagementClass mc = new ManagementClass("Win32_NetworkAdapter"))
                    {
                        foreach (ManagementObject managementObject in mc.GetInstances())
                        {
                            name = managementObject.Properties["Description"].Value.ToString();
                            // Speed comes from WMI in bits per second and is scaled by 0.001, so
                            // 1,000,000,000 becomes "1000000.000". A null Speed converts to 0 and
                            // gives "0.000".
                            speed = 0.001 * Convert.ToUInt64(managementObject.Properties["Speed"].Value);
                            line = string.Format("\n{0}:{1} ", name, speed.ToString("F3"));
                            all = all + line;
                        }
                    }
                    // Each entry starts with "\n". Substring(1) drops the first line break, so the
                    // adapters end up separated by single line breaks, and Trim removes the
                    // trailing space of the last entry.
                    return string.IsNullOrEmpty(all) ? string.Empty : all.Substring(1).Trim();
                }
                catch
                {
                    return string.Empty;
                }
            }
            
            internal static string GetRegisteredMacAddress()
            {
                string result = string.Empty;
                try
                {
                    // Because of how the operators group, the Up check applies only to plain
                    // Ethernet; the 3-megabit, FastEthernet and Gigabit types match whatever their
                    // status. The first match's PhysicalAddress text, 12 uppercase hex digits with
                    // no separators, is taken.
                    result = NetworkInterface.GetAllNetworkInterfaces()
                        .Where(nic => (nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                                || nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet3Megabit
                                || nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx
                                || nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT
                                || nic.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet).Select(nic => nic.GetPhysicalAddress().ToString()).FirstOrDefault();


                    if (String.IsNullOrWhiteSpace(result))
                    {
                        // Second pass when the first finds nothing: the first adapter that is up
                        // and is not loopback, whatever its type.
                        result = NetworkInterface.GetAllNetworkInterfaces()
                       .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                       .Select(nic => nic.GetPhysicalAddress().ToString())
                       .FirstOrDefault();
                    }

                    if (String.IsNullOrWhiteSpace(result))
                    {
                        // Fixed fallback when no adapter yields an address. It is 36 characters
                        // long, so the dash formatting below leaves it unchanged.
                        result = "00000000-0000-0000-0000-000000000000";
                    }
                    if (result.Length == 12)
                    {
                        // The lookahead adds a dash after every hex pair that is followed by
                        // another pair, so "001A2B3C4D5E" becomes "00-1A-2B-3C-4D-5E"; the last
                        // pair gets no dash.
                        string pattern = @"([0-9A-Fa-f]{2})(?=[0-9A-Fa-f]{2})";
                        string replacement = "$1-";
                        result = Regex.Replace(result, pattern, replacement);

                    }

                }
                catch
                {
                    result = "00000000-0000-0000-0000-000000000000";
                }
                return result;
            }
            
            internal static string GetLocalIPAddress()
            {
                string LocalIP = string.Empty;
                try
                {
                    var host = Dns.GetHostEntry(Environment.MachineName);
                    // Every IPv4 entry overwrites the previous one, so the last IPv4 address in
                    // the host's list wins and IPv6 entries are ignored.
                    foreach (var ip in host.AddressList)
                    {
                        if (ip.AddressFamily == AddressFamily.InterNetwork)
                        {
                            LocalIP = Convert.ToString(ip);
                        }
                    }
                    if (String.IsNullOrWhiteSpace(LocalIP))
                    {
                        // "-" marks a host with no IPv4 address; the same value is returned when
                        // the DNS lookup throws.
                        LocalIP = "-";
                    }
                }
                catch
                {
                    LocalIP = "-";
                }
                return LocalIP;
            }
            
            internal static string GetProcessorId()
            {
                string result = string.Empty;
                try
                {
                    ManagementObjectSearcher ID = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");
                    // Each processor overwrites the result, so on a machine with several sockets
                    // only the last instance's "Name | ProcessorId | cores" text is kept.
                    foreach (ManagementObject go in ID.Get())
                    {
                        try
                        {
                            // A null Name throws on Trim. The inner catch skips that processor and
                            // keeps whatever result an earlier instance produced.
                            result = (((string)go["Name"]).Trim() + " | " + (string)go["ProcessorId"] + " | " + Convert.ToString(go["NumberOfCores"]));
                        }
                        catch { }
                    }

                    if (String.IsNullOrEmpty(result))
                    {
                        result = "Unable to get proc Details";
                    }
                    else
                    {
                        // Over 254 characters, the method first tries to shorten the text by
                        // removing "(TM)". If that is not enough, it gives up and returns the same
                        // fallback text as for a missing value.
                        if (result.Length > 254)
                        {
                            result = result.Replace("(TM)", "");
                            if (result.Length > 254)
                            {
                                result = "Unable to get proc Details";
                            }
                        }
                    }
                    return result;
                }
                catch
                {
                    return "Unable to get proc Details";
                }
            }

            internal static string GetVideoCardName()
            {
                try
                {
                    string result = string.Empty;
                    List<string>myStringList=new List<string>();
                    // The inner catch swallows query or conversion errors, so the adapters already
                    // added are still sorted and returned. If there are none, the result is an
                    // empty string rather than the outer fallback.
                    try
                    {
                        ManagementObjectSearcher videoControllerInfo = new ManagementObjectSearcher("select * from Win32_VideoController");

                        foreach (ManagementObject record in videoControllerInfo.Get())
                        {

                           
                            if (record["AdapterRAM"] != null)
                            {
                                // AdapterRAM is in bytes and is divided by 1024³, then rounded to
                                // two decimals. For example, 4294967296 becomes "4 GB" and
                                // 2147483648 becomes "2 GB". The decimal separator follows the
                                // current culture. Adapters without AdapterRAM are left out
                                // entirely.
                                string hexValue = Math.Round((double)Convert.ToDouble(record["AdapterRAM"]) / (1024 * 1024 * 1024), 2).ToString() + " GB";
                                result = string.Format("({0}, {1})", record["Name"].ToString().Trim(), hexValue);
                                myStringList.Add(result);
                              
                            }
                           
                        }
                    }
                    catch
                    {
                    }
                    // Sorting makes the joined text the same whatever order WMI returns the
                    // adapters in.
                    myStringList.Sort();
                    return String.Join(" | ", myStringList);
                }
                catch
                {
                    return "Unable to get video card name";
                }
            }

            internal static string GetMotherboardName()
            {
                try
                {
                    ManagementObjectSearcher baseboard = new ManagementObjectSearcher(@"SELECT * FROM Win32_BaseBoard");

                    string result = string.Empty;
                    foreach (ManagementObject record in baseboard.Get())
                    {
                        try
                        {
                            // Every board's Description is appended with ", ". A board whose
                            // property throws is skipped, and the others still count.
                            result += (record.GetPropertyValue("Description").ToString() + ", ");
                        }
                        catch
                        {
                        }
                    }
                    if (String.IsNullOrEmpty(result))
                    {
                        result = "unable to get motherboard name";
                    }
                    else
                    {
                        if (result.Length > 254)
                        {
                            result = result.Substring(0, 254);
                        }
                    }
                   
                    // TrimEnd removes only the trailing space, so one board "Base Board" yields
                    // "Base Board," with the comma kept. The 254-character cut above happens
                    // before this trim.
                    return result.TrimEnd();
                }
                catch
                {
                    return "unable to get motherboard name";
                }
            }
            
            internal static string GetMotherboardManufacturer()
            {
                try
                {
                    ManagementObjectSearcher baseboard = new ManagementObjectSearcher(@"SELECT * FROM Win32_BaseBoard");

                    string result = string.Empty;
                    foreach (ManagementObject record in baseboard.Get())
                    {
                        try
                        {
                            // Reads the same Description property as the name method above, so
                            // both methods produce the same text for the boards that succeed.
                            result += (record.GetPropertyValue("Description").ToString()) + ", ";
                        }
                        catch
                        {
                            // A failing board replaces everything gathered so far with
                            // "undefined", and any later boards are appended after it.
                            result = "undefined";
                        }
                    }
                    if (String.IsNullOrEmpty(result))
                    {
                        result = "undefined";
                    }
                    else
                    {
                        if (result.Length > 254)
                        {
                            result = result.Substring(0, 254);
                        }
                    }
                        return result.TrimEnd();
                }
                catch
                {
                    return "undefined";
                }
            }

            internal static int GetRam()
            {
                try
                {
                    ManagementScope Scope = new ManagementScope();
                    ObjectQuery Query = new ObjectQuery("SELECT Capacity FROM Win32_PhysicalMemory");
                    ManagementObjectSearcher Searcher = new ManagementObjectSearcher(Scope, Query);
                    ManagementObjectCollection ResultCollection = Searcher.Get();
                    // Capacity is in bytes per module, so the sum can exceed what an Int32 holds
                    // once several modules are installed.
                    Int64 RamSum = 0;   //some PC have 32galbs+ ram,int32 will be overflow,int64 will be ok
                    Int64 RamGB = 0;
                    foreach (ManagementObject Result in ResultCollection)
                    {
                        RamGB = Convert.ToInt64(Result["Capacity"]);
                        RamSum += RamGB;
                    }

                    if (RamSum > 0)
                    {
                        // Integer division truncates to whole gigabytes. Two modules of 8589934592
                        // bytes give 16, a 12.5 GB total gives 12, and anything under 1 GB gives
                        // 0, the same value as a failed query.
                        RamSum = RamSum / 1024 / 1024 / 1024;
                        return (Int32)RamSum;
                    }
                    else
                    {
                        return 0;//unable to get ram that will return 0
                    }
                  
                }
                catch
                {
                    return 0;
                }
            }
            
            internal static int GetCpuCoreNumbers()
            {
                try
                {
                    int cpuCoreSum = 0;
                    ManagementScope Scope = new ManagementScope();
                    ObjectQuery Query = new ObjectQuery("select NumberOfCores from Win32_Processor");
                    ManagementObjectSearcher Searcher = new ManagementObjectSearcher(Scope, Query);
                    ManagementObjectCollection ResultCollection = Searcher.Get();
                    foreach (ManagementObject Result in ResultCollection)
                    {
                        // Each processor overwrites the value instead of adding to it, so the
                        // result is the NumberOfCores of the last instance returned, or 0 when
                        // there is none.
                        cpuCoreSum = Convert.ToInt32(Result["NumberOfCores"]);
                    }
    
                    return cpuCoreSum;
                }
                catch
                {
                    return 0;
                }
            }
            
            internal static string GetUsbDeviceNames()//get usb device names   
            {
                try
                {
                    ManagementObjectSearcher baseboard = new ManagementObjectSearcher("Select * from Win32_USBHUB");
                    string line = string.Empty;
                    List<string> myStringList = new List<string>();
                    foreach (ManagementObject record in baseboard.Get())
                    {

                        // MaxCapacity is looked up by name, so a hub without that property gives
                        // null, which converts to 0 and appears as "0 GB". A value in bytes is
                        // shown in gigabytes rounded to two decimals.
                        double capacity = Math.Round(Convert.ToDouble(record.Properties.Cast<PropertyData>().Where(p => p.Name == "MaxCapacity").Select(p => p.Value).FirstOrDefault()) / (1024 * 1024 * 1024), 2);
                        string capacityText = capacity.ToString() + " GB";
                        // Each entry reads "(DeviceID,capacity,Status)". A null DeviceID throws,
                        // and the catch below then discards the whole list and returns an empty
                        // string.
                        line = string.Format("({0},{1},{2})", record["DeviceID"].ToString().Trim(), capacityText, record["Status"]);
                        myStringList.Add(line);


                    }
                    // As with the video adapters, sorting makes the joined text stable whatever
                    // order the hubs are enumerated in.
                    myStringList.Sort();
                    return String.Join(" | ", myStringList);

                }
                catch
                {
                    return "";
                }
            }
        }
    }
