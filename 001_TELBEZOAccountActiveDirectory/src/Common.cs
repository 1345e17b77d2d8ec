using System;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using TELBEZO.Util.LoggingTools;
using TELBEZO.Util.EmailTools;

namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// Shared folder, naming, logging and dialog helpers for the Active Directory connector.
    /// </summary>
    internal class Common
    {
        internal static EmailFunctions m_EmailFunctions = null;

        /// <summary>
        /// If the directory cannot be created, the error is swallowed and the path is still
        /// returned, so callers must cope with a folder that may not exist.
        /// </summary>
        internal static string GetProgramDataFolder()
        {
            string path = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TELBEZO Account.NET");
            if (!System.IO.Directory.Exists(path))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                catch
                {
                }
            }

            return path;
        }

        internal static string GetLogFolder()
        {
            // Logs go into the program data folder; a failure to create the folder is ignored here
            // too.
            string path = System.IO.Path.Combine(Common.GetProgramDataFolder(), "Logs");
            if (!System.IO.Directory.Exists(path))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                catch
                {
                }
            }

            return path;
        }

        /// <summary>
        /// Creates one shared instance on first use. The check is not locked, so two threads
        /// starting at once may each create one.
        /// </summary>
        internal static EmailFunctions GetEmailFunctions()
        {
            if (m_EmailFunctions == null)
            {
                m_EmailFunctions = new EmailFunctions(Common.GetEmailSourceName());
            }

            return m_EmailFunctions;
        }

        internal static string GetSyncSettingsName()
        {
            return "AD-Sync";
        }

        internal static string GetEventLogSourceName()
        {
            return "TELBEZO Account.NET - Connector-ActiveDirectory";
        }

        internal static string GetEmailSourceName()
        {
            return "TELBEZO Account.NET - ActiveDirectory";
        }

        internal static string GetConnectorName()
        {
            return "TELBEZO Account.NET - Connector-ActiveDirectory";
        }

        internal static string GetConnectorTitle()
        {
            return "TELBEZO Account.NET - Connector-ActiveDirectory";
        }

        internal static string GetDialogTitle()
        {
            return "TELBEZO Account .NET - Active Directory";
        }

        /// <summary>
        /// Accepts only "AD-Sync" in any casing; null, empty or whitespace-only input throws
        /// ArgumentNullException, and any other name throws ArgumentOutOfRangeException.
        /// </summary>
        internal static void ValidateSyncSettingsName(string syncSettingsName)
        {
            if (String.IsNullOrEmpty(syncSettingsName) || String.IsNullOrEmpty(syncSettingsName.Trim()))
            {
                throw new ArgumentNullException("syncSettingsName");
            }

            string ePropName = Common.GetSyncSettingsName();
            if (syncSettingsName.ToUpperInvariant() != ePropName.ToUpperInvariant())
            {
                throw new ArgumentOutOfRangeException("This property can only be assigned to AD-Sync");
            }
        }

        internal static void LogEvent(SeverityLevel seventity, string description, string details, EventLoggingDSFunctions eventLog)
        {
            if (eventLog != null)
            {
                // The description is kept to one line, and a null description throws here; details
                // are left as they are.
                description = description.Replace(Environment.NewLine, " ");
                eventLog.AddEvent(seventity, description, details);
            }
        }

        internal static void ShowException(System.Exception ex, string message, System.Windows.Forms.IWin32Window parentDialog)
        {
            Exception ex2 = null;
            // A blank message shows the original exception unchanged; otherwise it is wrapped,
            // with the message placed above the original text and the original kept as
            // InnerException.
            if (String.IsNullOrEmpty(message) || String.IsNullOrEmpty(message.Trim()))
            {
                ex2 = ex;
            }
            else
            {
                ex2 = new Exception(String.Format("{0}\r\n\r\n{1}", message, ex.Message), ex);
            }

            TELBEZO.Util.CommonDialogs.ExceptionDialog.ShowDialog(ex2, GetDialogTitle(), Assembly.GetExecutingAssembly(), null, null, null, parentDialog);
        }

        internal static EventLoggingDSFunctions CreateEventLog(string fileNameRoot)
        {
            // Events are streamed to a file under Logs named after fileNameRoot and are not kept
            // in the in-memory DataSet.
            EventLoggingDSFunctions eventLog = new EventLoggingDSFunctions(Common.GetEventLogSourceName(), true, false, false);
            string realtimeFile = System.IO.Path.Combine(Common.GetLogFolder(), fileNameRoot);
            eventLog.RealTimeLoggingFile = realtimeFile;
            eventLog.RealTimeLoggingKeepsDataInEventLoggingDS = false;
            try
            {
                // A failure to start the real-time log file is ignored, so the returned logger may
                // write nothing to disk.
                eventLog.RestartRealtimeLogFile();
            }
            catch
            { }

            return eventLog;
        }

        /// <summary>
        /// Exports the log only when SaveLogFiles is on and a file name is generated; all errors
        /// are swallowed, so a failed export never stops the sync.
        /// </summary>
        internal static void SaveLogFile(ActiveDirectorySyncSettings syncSettings, EventLoggingDS eventLog, string fileNameRoot)
        {
            try
            {
                if (syncSettings.SaveLogFiles == true)
                {
                    string fileName = syncSettings.GenerateLogFileName(fileNameRoot, false);
                    if (!String.IsNullOrWhiteSpace(fileName))
                    {
                        eventLog.SaveToExcelFile(fileName, true, null);
                    }
                }
            }
            catch
            { }
        }
    }
}
