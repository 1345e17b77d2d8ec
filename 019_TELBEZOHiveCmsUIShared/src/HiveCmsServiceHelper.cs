/*
 * Finds processes by name that belong to the signed-in user. It asks WMI for each process's owner
 * through GetProcessOwner and compares it, trimmed and ignoring case, with Environment.UserName;
 * the owner's domain is not compared. It also derives a number in port range from a process id.
 */
using System;
using System.Diagnostics;
using System.Management;

namespace TELBEZO.Hive.Cms.UI.Shared
{
    public static class HiveCmsServiceHelper
    {

        /// <summary>
        /// Returns -1 when no process has that name, 0 when some do but none is owned by the
        /// current user, and otherwise the id of the first owned one in Process.GetProcesses order.
        /// </summary>
        public static int FindUserProcessId(string processName)
        {
            // Under Mono a process that ends while the list is read has no name left: it is not counted.
            Process[] processCollection = Array.FindAll( Process.GetProcesses( ), x => { try { return x.ProcessName == processName; } catch (InvalidOperationException) { return false; } });
            if(processCollection.Length !=0)
            {
                foreach ( var item in processCollection )
                {
                   var user = HiveCmsServiceHelper.GetProcessOwner( item.Id );
                    if(!string.IsNullOrWhiteSpace( user ) && user.Trim().Equals( Environment.UserName, StringComparison.OrdinalIgnoreCase ) )
                    {
                        return item.Id;
                    }
                }
                return 0;
            }
            else
            {
                return -1;
            }
              
        }

        public static int CurrentUserProcessCount(string processName)
        {
            int processCount = 0;
            Process[] processCollection = Array.FindAll( Process.GetProcesses( ), x => { try { return x.ProcessName == processName; } catch (InvalidOperationException) { return false; } });
            if ( processCollection.Length != 0 )
            {
                foreach ( var item in processCollection )
                {
                    var user = HiveCmsServiceHelper.GetProcessOwner( item.Id );
                    // Counts every owned process with that name; a process whose owner cannot be
                    // read gives null and is skipped.
                    if ( user != null && user.Trim().Equals( Environment.UserName, StringComparison.OrdinalIgnoreCase ) )
                    {
                        processCount++;
                    }
                }
                
            }
            return processCount;
        }

        /// <summary>
        /// Keeps the first five digits of the id, then lowers values above 65535 by 34464: 1234567
        /// becomes 12345 and is returned as is, while 70000 becomes 35536.
        /// </summary>
        public static int ProcessToPortConverter(int processId)
        {
            if(processId.ToString().Length > 5)
            {
                processId = int.Parse( processId.ToString().Substring(0, 5) );
            }

            if(processId > 65535)
            {
                return processId = processId-(34464);
            }

            return processId;
        }
        public static string GetProcessOwner( int processId )
        {
            string query = "Select * From Win32_Process Where ProcessID = " + processId;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher( query );
            ManagementObjectCollection processList = searcher.Get( );

            foreach ( ManagementObject obj in processList )
            {
                string[] argList = new string[] { string.Empty, string.Empty };
                // GetOwner writes the user name into argList[0] and the domain into argList[1]; 0
                // means success, and null is returned when no process matches or no call succeeds.
                var returnVal = Convert.ToInt32( obj.InvokeMethod( "GetOwner", argList ) );
                if ( returnVal == 0 )
                {
                    return argList[ 0 ];
                }
            }

            return null;
        }
    }
}
