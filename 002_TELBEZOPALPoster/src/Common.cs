/*
 * Supplies two function authorization codes read from a shared settings class and checks process
 * state on the local machine. One check reports whether a process with either of two fixed names
 * exists, and turns any error into false. The other looks for another instance of this program's
 * process name owned by the current Windows user. It asks WMI for each candidate's owner through
 * GetProcessOwner, and on failure it broadcasts diagnostics before throwing.
 */
#region Namespaces

using TELBEZO.Util.DebugTools;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;

#endregion

namespace TELBEZO.PAL.Poster
{
    public class Common
    {
        public const string ENVIRONMENT = "Production";

        /// <summary>
        /// Returns the track-usage value from the settings class's production member as is, with no
        /// lookup or fallback of its own.
        /// </summary>
        public static string GetLoggingFunctionAuthorizationKey()
        {
            #region [1] Fetch Function Code for Track Usage.

            string trackUsageFuncCode = null;
            trackUsageFuncCode = TELBEZO.PAL.CommonSettings.Class1.TrackUsageProd;

            #endregion [1] Fetch Function Code for Track Usage.

            return trackUsageFuncCode;
        } // endOf GetLoggingFunctionAuthorizationKey

        /// <summary>
        /// Same pattern as the logging key, but reads the settings-service value instead.
        /// </summary>
        public static string GetAccountsAuthorizationKey()
        {
            #region [1] Fetch Function Code for Get Org. Settings from DB 

            string settingsFuncCode = null;
            settingsFuncCode = TELBEZO.PAL.CommonSettings.Class1.SettingsProd;

            #endregion [1] Fetch Function Code for Get Org. Settings from DB

            return settingsFuncCode;
        } // endOf GetAccountsAuthorizationKey

        public static bool IsRevitProcessRunning()
        {
            bool isRevitProcessRunning = false;

            #region [1] Is Revit Logged In for Current Logged Windows User?

            try
            {
                // Suppress Continual Message Pumping for Revit?
                System.Diagnostics.Process[] pname = System.Diagnostics.Process.GetProcessesByName("Revit");
                System.Diagnostics.Process[] pnewrevit = System.Diagnostics.Process.GetProcessesByName("newRevit");
                // A match on either name counts, so one instance under either name makes the
                // result true.
                if (pname.Length > 0 || pnewrevit.Length > 0)
                {
                    isRevitProcessRunning = true;
                } // endif
                else
                {
                    isRevitProcessRunning = false;
                } // endElse
            } // endTry
            catch (Exception)
            {
                isRevitProcessRunning = false;
            } // endCatch

            return isRevitProcessRunning;

            #endregion [1] Is Revit Logged In for Current Logged Windows User?
        } // endOf IsRevitProcessRunning

        /// <summary>
        /// True when another process named "TELBEZO.PAL.Poster" is owned by the current Windows
        /// user (DOMAIN\user, as WMI gives the owner). The calling process is skipped.
        /// </summary>
        public static bool IsPosterAlreadyRunningByMe()
        {
            bool isPosterRunningForMe = false;

            #region [1] Is Poster Running for Current Logged Windows User?

            try
            {
                // Get My Windows User Name.
                string currentWindowsUser = Environment.UserName;

                // Get the List of Matching Processes.
                System.Diagnostics.Process[] posterProcesses = System
                    .Diagnostics
                    .Process
                    .GetProcessesByName("TELBEZO.PAL.Poster");

                // Filter then by those for my Windows User Account.
                if (posterProcesses.Length > 0)
                {
                    // Processes are checked in the order the OS returns them, and the loop stops
                    // at the first one owned by this user.
                    foreach (System.Diagnostics.Process p in posterProcesses)
                    {
                        // Skips the calling instance; otherwise a lone poster would always find
                        // itself and report true.
                        if (p.Id == System.Diagnostics.Process.GetCurrentProcess().Id)
                            continue;

                        string processUser = GetProcessOwner(p.Id);
                        // The comparison ignores case, so "CORP\Jdoe" and "corp\jdoe" match. A
                        // "null" result from GetProcessOwner has no backslash and can never match.
                        if (String.Equals(processUser, Environment.UserDomainName + "\\" + currentWindowsUser, StringComparison.InvariantCultureIgnoreCase))
                        {
                            isPosterRunningForMe = true;
                            break;
                        } // endif
                    } // endForEach
                } // endif
            } // endTry
            catch (Exception ex)
            {
                #region [1.1] Debug Diagnostics

                // Unlike IsRevitProcessRunning, errors here are not swallowed: diagnostics are
                // broadcast first, then a new exception replaces the original one.
                CDebugObject debug = new CDebugObject();
                debug.StrClassName = typeof(Common).Assembly.ManifestModule.Name;
                debug.StrMethodName = nameof(IsPosterAlreadyRunningByMe);
                debug.AddMessage("Original Object", ex);
                debug.AddMessage("Status M02", "Not Approved to Use PAL.  Function: Get list of Org. Settings Not Authorized.");
                BroadcastMessageService.EmitAlertBroadcastMessage(debug);

                #endregion [1.1] Debug Diagnostics

                #region [1.2] Throw Exception

                    throw new Exception("Logging / Usage Tracking Not Available.");

                #endregion [1.2] Throw Exception
            } // endCatch

            return isPosterRunningForMe;

            #endregion [1] Is Poster Running for Current Logged Windows User?
        } // endOf IsPosterAlreadyRunningByMe

        private static string GetProcessOwner(int processId)
        {
            // The id is an int, so the WHERE clause only ever holds a number.
            string query = "Select * From Win32_Process Where ProcessID = " + processId;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection processList = searcher.Get();

            foreach (ManagementObject obj in processList)
            {
                // WMI's GetOwner fills the array with the user name at index 0 and the domain at
                // index 1, so both slots must exist before the call.
                string[] argList = new string[] { string.Empty, string.Empty };
                int returnVal = Convert.ToInt32(obj.InvokeMethod("GetOwner", argList));
                // A return value of 0 means success. Any other value leaves the array empty, so
                // the loop moves on.
                if (returnVal == 0)
                {
                    // return DOMAIN\user
                    return argList[1] + "\\" + argList[0];
                } // endif
            } // endForEach

            // When no row yields an owner, the method returns the four-letter string "null", not a
            // null reference, so callers can compare it without a null check.
            return "null";
        } // endOf GetProcessOwner
    } // endOf Common
} // endOf TELBEZO.PAL.Poster
