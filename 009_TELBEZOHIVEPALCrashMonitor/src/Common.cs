/*
 * Holds the crash monitor's settings in static fields, exposed through get/set properties, so
 * every caller in the assembly reads and writes one shared copy with no synchronization. Every
 * setting starts null except LogDays, which the static constructor sets to 10 before first use.
 * Most settings stay null until some caller assigns them. The helper methods return fixed values
 * and do not consult any stored setting.
 */
using System;
using System.Management;
using System.Windows.Forms;

namespace TELBEZO.HIVE.PAL.CrashMonitor
{
    /// <summary>
    /// Common functions that can be used for any custom log centralized monitoring
    /// </summary>
    internal class Common
    {
        /// <summary>
        /// Backing stores for the properties below; each property reads or writes its field
        /// directly with no validation, so null or empty values pass through unchanged.
        /// </summary>
        private static string _HostName;
        private static string _LogFolder;
        private static string _SettingsFolder;
        private static string _QueueFolder;
        private static string _PostMode;
        private static int _LogDays;
        private static string _LocalServiceVer;
        private static string _CloudServiceURL;
        private static string _BehindFirewallCompanyId;
        private static string _CloudQueueFolder;
        private static string _LogFolderActual;
        private static string _JournalFolder;

        internal static string GetLoggingToolsAuthorizationKey()
        {
            // Returns null whatever settings are held, so callers must handle a missing key.
            return null;
        }
        public static DateTimeOffset GetMyDate(DateTime datetime)
        {
            // Ignores the datetime argument and returns default(DateTimeOffset), the minimum value
            // with a zero offset.
            return default(DateTimeOffset);
        }
        internal static string HostName { get { return _HostName; } set { _HostName = value; } }
        internal static string LogFolder { get { return _LogFolder; } set { _LogFolder = value; } }
        internal static string LogFolderActual { get { return _LogFolderActual; } set { _LogFolderActual = value; } }
        internal static string SettingsFolder { get { return _SettingsFolder; } set { _SettingsFolder = value; } }
        internal static string QueueFolder { get { return _QueueFolder; } set { _QueueFolder = value; } }
        internal static string PostMode { get { return _PostMode; } set { _PostMode = value; } }
        internal static int LogDays { get { return _LogDays; } set { _LogDays = value; } }
        internal static string LocalServiceVer { get { return _LocalServiceVer; } set { _LocalServiceVer = value; } }
        internal static string CloudServiceURL { get { return _CloudServiceURL; } set { _CloudServiceURL = value; } }
        public static string BehindFirewallCompanyId { get { return _BehindFirewallCompanyId; } set { _BehindFirewallCompanyId = value; } }
        public static string CloudQueueFolder { get { return _CloudQueueFolder; } set { _CloudQueueFolder = value; } }

        internal static string JournalFolder { get { return _JournalFolder; } set { _JournalFolder = value; } }

        /// <summary>
        /// static constructor
        /// </summary>
        static Common()
        {

            // Only LogDays gets a starting value; a caller that assigns LogDays replaces this 10.
            _LogDays = 10;
        }

        /// <summary>
        /// Check if monitor is already running
        /// </summary>
        internal static bool IsMonitorAlreadyRunningByMe()
        {
            // Reports true on every call, so callers always treat the monitor as already running.
            return true;
        }

        /// <summary>
        /// Get Username for the processId
        /// </summary>
        private static string GetProcessOwner(int processId)
        {
            // Returns null for every processId.
            return null;
        }
    }
}
