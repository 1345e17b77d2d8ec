/*
 * Shared static helpers for the Active Directory connector. They supply its fixed names, its
 * folders under the machine-wide program data folder, its logging, error dialogs and notification
 * e-mail. E-mail functions, the dialog logger and directory functions are created lazily on first
 * use and then shared through static fields. The domain comes from SetDomainName when set, else
 * from the application settings. Many members are one-line aliases that forward to the helpers
 * above them.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using TELBEZO.Util.LoggingTools;
using TELBEZO.Util.EmailTools;
using TELBEZO.Util.ActiveDirectoryTools;

namespace TELBEZO.Account.ActiveDirectory
{
    internal class Common
    {
        /// <summary>
        /// Set only by GetEmailFunctions on its first call, then shared by every caller.
        /// </summary>
        internal static EmailFunctions m_EmailFunctions = null;

        internal static string GetProgramDataFolder()
        {
            string path = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TELBEZO Account.NET");
            // A failed create is ignored, and the path is returned anyway, so a later write there
            // is what fails.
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
            // GetProgramDataFolder creates the parent folder before this subfolder is tried.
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

        internal static void ValidateSyncSettingsName(string syncSettingsName)
        {
            // The Trim check also rejects whitespace only, so "  " throws ArgumentNullException
            // although it is not null.
            if (String.IsNullOrEmpty(syncSettingsName) || String.IsNullOrEmpty(syncSettingsName.Trim()))
            {
                throw new ArgumentNullException("syncSettingsName");
            }

            string ePropName = Common.GetSyncSettingsName();
            // The comparison ignores case, so "ad-sync" passes while "AD_Sync" throws.
            if (syncSettingsName.ToUpperInvariant() != ePropName.ToUpperInvariant())
            {
                throw new ArgumentOutOfRangeException("This property can only be assigned to AD-Sync");
            }
        }

        internal static void LogEvent(SeverityLevel seventity, string description, string details, EventLoggingDSFunctions eventLog)
        {
            // A null log means logging is off, and the event is dropped without error.
            if (eventLog != null)
            {
                // This keeps each description on one line, for example "Line one\r\nLine two"
                // becomes "Line one Line two".
                description = description.Replace(Environment.NewLine, " ");
                eventLog.AddEvent(seventity, description, details);
            }
        }

        internal static void ShowException(System.Exception ex, string message, System.Windows.Forms.IWin32Window parentDialog)
        {
            Exception ex2 = null;
            // A blank or whitespace-only message shows the exception unchanged. Otherwise a
            // wrapper adds the context and keeps the original as the inner exception, for example
            // "Save failed\r\n\r\nAccess denied".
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
            EventLoggingDSFunctions eventLog = new EventLoggingDSFunctions(Common.GetEventLogSourceName(), true, false, false);
            // The realtime file sits in the log folder and is named by fileNameRoot. The
            // properties are set before the restart below, which opens the file with them.
            string realtimeFile = System.IO.Path.Combine(Common.GetLogFolder(), fileNameRoot);
            eventLog.RealTimeLoggingFile = realtimeFile;
            eventLog.RealTimeLoggingKeepsDataInEventLoggingDS = false;
            try
            {
                // A failed restart is ignored, so the caller still gets a logger even when the
                // file cannot be opened.
                eventLog.RestartRealtimeLogFile();
            }
            catch
            { }

            return eventLog;
        }

        internal static void SaveLogFile(ActiveDirectorySyncSettings syncSettings, EventLoggingDS eventLog, string fileNameRoot)
        {
            try
            {
                // Any exception is swallowed, including one from a null syncSettings or eventLog,
                // so saving a log never breaks the caller.
                if (syncSettings.SaveLogFiles == true)
                {
                    string fileName = syncSettings.GenerateLogFileName(fileNameRoot, false);
                    // A blank generated name means no file is written.
                    if (!String.IsNullOrWhiteSpace(fileName))
                    {
                        eventLog.SaveToExcelFile(fileName, true, null);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Set by GetLogger, GetActiveDirectoryFunctions and SetDomainName, and shared across all
        /// callers.
        /// </summary>
        internal static EventLoggingDSFunctions m_Logger = null;
        internal static ActiveDirectoryFunctions m_ActiveDirectoryFunctions = null;
        /// <summary>
        /// Null means no domain was set, so GetCurrentDomain falls back to the application
        /// settings.
        /// </summary>
        internal static string m_DomainName = null;

        // The authorization key that the control and the sync engine take is the sync settings' name.
        internal static string GetSyncConnectionString() => GetSyncSettingsName();

        /// <summary>
        /// An authorization key passes only on the same rules as the sync settings name.
        /// </summary>
        internal static void ValidateAuthorizationKey(string authorizationKey) => ValidateSyncSettingsName(authorizationKey);

        internal static string GetEventLoggingConnectionString() => GetEventLogSourceName();

        internal static void WriteToLog(SeverityLevel severity, string description, string details, EventLoggingDSFunctions eventLog) => LogEvent(severity, description, details, eventLog);

        /// <summary>
        /// This and the next two aliases all show the exception dialog; none of them writes to a
        /// log.
        /// </summary>
        internal static void HandleException(System.Exception ex, string message, System.Windows.Forms.IWin32Window parentDialog) => ShowException(ex, message, parentDialog);

        internal static void LogException(System.Exception ex, string message, System.Windows.Forms.IWin32Window parentDialog) => ShowException(ex, message, parentDialog);

        internal static void ShowErrorMessage(System.Exception ex, string message, System.Windows.Forms.IWin32Window parentDialog) => ShowException(ex, message, parentDialog);

        /// <summary>
        /// This and the next alias build a new realtime logger on each call, unlike the cached
        /// GetLogger.
        /// </summary>
        internal static EventLoggingDSFunctions CreateRealTimeDebugLogger(string fileNameRoot) => CreateEventLog(fileNameRoot);

        internal static EventLoggingDSFunctions CreateRealTimeLogObject(string fileNameRoot) => CreateEventLog(fileNameRoot);

        /// <summary>
        /// Returns the cached EmailFunctions of GetEmailFunctions.
        /// </summary>
        internal static EmailFunctions CommonFunctions() => GetEmailFunctions();

        /// <summary>
        /// The shared event logger of the dialogs, created on first use.
        /// </summary>
        internal static EventLoggingDSFunctions GetLogger()
        {
            if (m_Logger == null)
            {
                // Unlike CreateEventLog, no realtime file is set on this logger.
                m_Logger = new EventLoggingDSFunctions(Common.GetEventLogSourceName(), true, false, false);
            }

            return m_Logger;
        }

        internal static EventLoggingDSFunctions GetLoggingFunctions() => GetLogger();

        /// <summary>
        /// The domain the dialogs work in: the one last set, else the configured one (empty: the current
        /// user's domain).
        /// </summary>
        internal static string GetCurrentDomain() => m_DomainName ?? Properties.Settings.Default.TELBEZOConnectionString;

        /// <summary>
        /// Only GetCurrentDomain and an ActiveDirectoryFunctions created after this call see the
        /// new domain. An already cached instance keeps the domain it was created with.
        /// </summary>
        internal static void SetDomainName(string domainName)
        {
            m_DomainName = domainName;
        }

        internal static string GetActiveDirectoryFunctionsSettings() => GetCurrentDomain();

        /// <summary>
        /// The shared directory functions of the dialogs, created on first use for the current domain.
        /// </summary>
        internal static ActiveDirectoryFunctions GetActiveDirectoryFunctions()
        {
            if (m_ActiveDirectoryFunctions == null)
            {
                // The domain is fixed here; later SetDomainName calls do not reach this instance.
                m_ActiveDirectoryFunctions = new ActiveDirectoryFunctions(Common.GetCurrentDomain());
            }

            return m_ActiveDirectoryFunctions;
        }

        /// <summary>
        /// E-mails an event log to the TELBEZO user of the settings (the unattended login user): the subject
        /// names the operation, the body lists the events. Nothing is sent when no such user is set. A failure
        /// to send is added to the log as an error, so it is shown with the rest.
        /// </summary>
        internal static void SendEventLogNotification(ActiveDirectorySyncSettings syncSettings, EventLoggingDS eventLog, string operation)
        {
            // Null settings or a null log also end the call without sending.
            if (syncSettings == null || eventLog == null || String.IsNullOrWhiteSpace(syncSettings.UnattendedLoginUserEmailAddress))
            {
                return;
            }

            var body = new System.Text.StringBuilder();
            body.AppendLine(String.Format("{0}: {1}", GetConnectorTitle(), operation));
            // For example, 12 rows with 2 errors and 3 warnings give "12 events: 2 errors, 3
            // warnings.".
            body.AppendLine(String.Format("{0} events: {1} errors, {2} warnings.", eventLog.Event.Rows.Count, eventLog.GetEventCount(SeverityLevel.Error), eventLog.GetEventCount(SeverityLevel.Warning)));
            body.AppendLine();
            foreach (System.Data.DataRow row in eventLog.Event.Rows)
            {
                // Values of deleted rows cannot be read through the current version, so those rows
                // are left out.
                if (row.RowState != System.Data.DataRowState.Deleted)
                {
                    // Each event is written as one tab-separated line: time, severity, description
                    // and details.
                    body.AppendLine(String.Join("\t", row["DateTime"], row["Severity"], row["Description"], row["Details"]));
                }
            }

            try
            {
                // The subject joins the dialog title and the operation, for example "TELBEZO
                // Account .NET - Active Directory - Sync".
                GetEmailFunctions().SendEmail(syncSettings.UnattendedLoginUserEmailAddress, String.Format("{0} - {1}", GetDialogTitle(), operation), body.ToString());
            }
            catch (Exception ex)
            {
                // The values follow the column order time, severity, description and details. The
                // row is added after the body was built, so it is not in this e-mail, only in the
                // log that callers show or save afterwards.
                eventLog.Event.Rows.Add(DateTime.Now, SeverityLevel.Error.ToString(), "The notification e-mail could not be sent: " + ex.Message, syncSettings.UnattendedLoginUserEmailAddress);
            }
        }
    }
}
