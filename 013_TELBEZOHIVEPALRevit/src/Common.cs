/*
 * Holds the add-in's shared static state and helpers for Revit commands. A command stores its
 * ExternalCommandData through CommandData, which GetActiveDocument and ValidateActiveDocument then
 * read to reach the active document. Queue, log and post-mode settings load lazily: the path and
 * day-count getters call getCommonSettings, which refills all of them from ServiceSettings at
 * once. The ShowException overloads read ProcessOS, CadApplication and CadApplicationVersion when
 * they run, so those should be set before any error is reported. The remaining helpers parse file
 * names and paths, convert sizes and times, and count watcher processes. Nothing here takes a
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TELBEZO.Util.CommonDialogs;
using TELBEZO.PAL.CommonSettings;
using Autodesk.Revit.Attributes;
using System.Windows.Interop;
using System.IO;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Threading;
using TELBEZO.Util.WPF;
using TELBEZO.Authentication.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace TELBEZO.HIVE.PAL.Revit
{
    static partial class Common
    {
        /// <summary>
        /// Filled by getCommonSettings from the queue path, not from the logging path.
        /// </summary>
        internal static string g_strLogFileName = String.Empty;
        internal static string g_strFormValuesFileName = String.Empty;
        internal static string s_strQueuePath = String.Empty;
        internal static string s_strLoggingPath = String.Empty;
        /// <summary>
        /// Starts at 14. The g_intLoggingMaxLogDays getter reloads settings only when this is 0, so
        /// it returns 14 until getCommonSettings runs from another path.
        /// </summary>
        internal static int g_intLoggingMaxDays = 14;
        internal static bool s_isTestCommand = true;
        static string s_strPostMode;
        internal static string g_strSystemMask;
        internal static Autodesk.Revit.UI.UIApplication g_FavCollectorUIApp;
        internal static Autodesk.Revit.UI.UIControlledApplication g_FavCollectorUIController;

        public static string ProductName = "ctcsync-revit";
        public static string ProductVersion = "";
        public static string ToolVersion = "";
        public static string ProcessName = "ctcsync_push";
        public static string PostUUID = "";
        public static string ConfigValue1 = "";
        public static string ConfigValue2 = "";
        public static string ConfigValue3 = "";
        public static string ConfigValue4 = "";
        public static string ConfigValue5 = "";
        public static string ConfigValue6 = "";
        public static string ConfigValue7 = "";
        public static string ConfigValue8 = "";

        /// <summary>
        /// Starts true, so ValidateActiveDocument rejects an active family document until a caller
        /// clears it. The project flag below starts false, so project documents pass that check by
        /// default.
        /// </summary>
        internal static bool g_isFamilyDocumentNotClosed = true;
        internal static bool g_isProjectDocumentNotClosed = false;
        internal static bool g_isOriginalModelFileFound = false;

        internal static Dictionary<string, string> g_SavedGridLineProperties = new Dictionary<string, string>();

        /// <summary>
        /// Assigned through CommandData. GetActiveDocument and ValidateActiveDocument read the
        /// document through it, so it must be set before either is called.
        /// </summary>
        static ExternalCommandData s_externalCommandData;
        static string s_strProcessOS;
        static string s_strRevit;
        static string s_strCadApplication;
        static string s_strCadApplicationVersion;
        static Guid s_GuidUniqueId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetVersionText()
        {
            return String.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InitializeCommandCounter()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetBaseDirectory(string p_pathname)
        {
            // The path must contain "\Master API" or "\TELBEZO Revit AddIn". Without either,
            // LastIndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
            int lastpos = p_pathname.LastIndexOf("\\Master API");

            string sDirectory;
            // The test is > 0, not >= 0, so a match at index 0 falls through to the second search.
            // Example: "C:\Tools\Master API\x.dll" returns "C:\Tools".
            if (lastpos > 0)
            {
                sDirectory = p_pathname.Substring(0, lastpos);
            }
            else
            {
                lastpos = p_pathname.LastIndexOf("\\TELBEZO Revit AddIn");
                sDirectory = p_pathname.Substring(0, lastpos);
            }
            return sDirectory;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void getCommonSettings()
        {
            // A new ServiceSettings is created on every call. Any lazy getter that lands here
            // refreshes all five values, not only the one it guards.
            ServiceSettings serviceSettings = new ServiceSettings();

            Common.s_strQueuePath = serviceSettings.CurrentSettings.QueuePath;
            Common.g_strLogFileName = PostingUtils.GetLogFilename(serviceSettings.CurrentSettings.QueuePath);

            Common.s_strLoggingPath = serviceSettings.CurrentSettings.LoggingPath;
            Common.g_intLoggingMaxDays = serviceSettings.CurrentSettings.DeleteLogFilesOlderThanDays;

            // Stored in lowercase. A null PostMode from the settings would make ToLower throw
            // NullReferenceException.
            Common.PostMode = serviceSettings.CurrentSettings.PostMode.ToLower();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetApplicationCaption()
        {
            // Used as the dialog caption by every ShowException overload.
            return "THIS IS A TEST REVIT SYNC ADD IN FOR TESTING ONLY";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetUploadCaption()
        {
            return "TESTING UPLOAD REVIT SYNC ADD IN FOR TESTING ONLY";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetCheckInErrorMessage()
        {
            return "Unable to upload file(s) since they are not checked-in or you are not the user who has checked the file(s) out." + Environment.NewLine +
                                "TROUBLE SHOOT FROM HERE....";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTimeOffset GetTimeOffset(DateTime t)
        {
            // SpecifyKind only relabels the kind and leaves the clock value unchanged. A UTC-kind
            // 09:00 becomes 09:00 local with the local zone's offset; it is not converted.
            return new DateTimeOffset(DateTime.SpecifyKind(t, DateTimeKind.Local));
        }

        /// <summary>
        /// get common settings for logging and message posting
        /// </summary>
        internal static string PathForQueueFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An empty or whitespace queue path triggers a settings read. If the settings also
                // give a blank path, every access reads them again.
                if (string.IsNullOrWhiteSpace(s_strQueuePath))
                    getCommonSettings();

                return s_strQueuePath;
            }
        }

        internal static string g_strLoggingPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (string.IsNullOrWhiteSpace(s_strLoggingPath))
                    getCommonSettings();

                return s_strLoggingPath;
            }
        }

        internal static int g_intLoggingMaxLogDays
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only exactly 0 triggers a reload; negative values are returned as they are.
                if (g_intLoggingMaxDays == 0)
                    getCommonSettings();

                return g_intLoggingMaxDays;
            }
        }

        internal static DateTimeOffset CurrentTimeOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Same result as GetTimeOffset(DateTime.Now). DateTime.Now is already Local, so
                // SpecifyKind changes nothing here.
                return new DateTimeOffset(DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Local));
            }
        }

        internal static string PostMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return s_strPostMode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                s_strPostMode = value;
            }
        }

        internal static bool IsOriginalModelFileFound
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return g_isOriginalModelFileFound;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                g_isOriginalModelFileFound = value;
            }
        }

        internal static ExternalCommandData CommandData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return s_externalCommandData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                s_externalCommandData = value;
            }
        }

        internal static string ProcessOS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return s_strProcessOS;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                s_strProcessOS = value;
            }
        }

        internal static string RevitName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return s_strRevit;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                s_strRevit = value;
            }
        }

        internal static string CadApplication
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return s_strCadApplication;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                s_strCadApplication = value;
            }
        }

        internal static string CadApplicationVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return s_strCadApplicationVersion;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                s_strCadApplicationVersion = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetCadInfo()
        {
            // String concatenation treats null as empty, so with nothing set this returns ", , ".
            return ProcessOS + ", " + CadApplication + ", " + CadApplicationVersion;
        }

        internal static Guid UniqueId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return s_GuidUniqueId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                s_GuidUniqueId = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetSizeInMegabytes(int p_FileSizeInBytes)
        {
            // Integer division truncates. For example, 1,572,864 bytes gives 1,536 KB and then 1
            // MB. Anything under 1,048,576 bytes gives 0, as do zero and negative sizes.
            if (p_FileSizeInBytes > 0)
                return p_FileSizeInBytes / 1024 / 1024;

            return 0;
        }

        public static string CurrentUserName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Need to lowercase to ensure all uploads are of same case.
                return System.Environment.UserName.ToLowerInvariant();
            }
        }

        public static string CurrentMachineName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Uppercased, while the user name is lowercased, so each keeps one casing across
                // uploads.
                return System.Environment.MachineName.ToUpperInvariant();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetAddInFileName()
        {
            return "Revit Global CIC.dll";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetBackupWatcherFileName()
        {
            return "TELBEZOBackupWatcher.exe";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsGuid(String p_StrGuid)
        {
            Guid guid;
            // Returns false for null, empty or unparsable text. The parsed value is discarded;
            // only success matters.
            if (Guid.TryParse(p_StrGuid, out guid))
            {
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetBackupWatcherProcessCount(String p_StrProcessName)
        {
            // Filters a snapshot of all processes by a fixed name; the parameter plays no part in
            // this filter. Reading ProcessName can throw InvalidOperationException for a process
            // that has exited, and such a process is counted as no match.
            Process[] processes = Array.FindAll(Process.GetProcesses(),
                                                delegate (Process p) { try { return p.ProcessName == "TELBEZOBackupWatcher"; } catch (InvalidOperationException) { return false; } });

            int processCount = 0;
            foreach (Process p in processes)
            {
                string name = p.MainWindowTitle;
                // Counts watchers whose main window title contains the given text. A process
                // without a window has an empty title, which matches only an empty search text. A
                // null argument makes Contains throw ArgumentNullException.
                if (p.MainWindowTitle.Contains(p_StrProcessName))
                {
                    processCount++;
                }
            }
            return processCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ValidateActiveDocument()
        {
            // Checks run in order and each throws a plain Exception with a user-facing message, so
            // the first failing condition decides the message.
            if (CommandData == null)
            {
                throw new Exception("Unable to get Revit External Command Data.");
            }

            if (CommandData.Application == null)
            {
                throw new Exception("UIApplication is null, unable to retrieve active document.");
            }

            if (CommandData.Application.ActiveUIDocument == null)
            {
                throw new Exception("Unable to get active document. Please check if there is a document in an active view section?.");
            }

            // The family and project branches exclude each other through IsFamilyDocument. The
            // last branch is reached only when the flag for the document's kind is clear.
            if (CommandData.Application.ActiveUIDocument.Document.IsFamilyDocument &&
                g_isFamilyDocumentNotClosed)
            {
                throw new Exception("Unable to finish processing due to the Revit Family Document is open. If the document is opened from the HBG, it will automatically close this Revit Family Document once HBG completes the process operation and the Family will be ready for you to check in.");
            }
            else if (!CommandData.Application.ActiveUIDocument.Document.IsFamilyDocument &&
                     g_isProjectDocumentNotClosed)
            {
                throw new Exception("Unable to finish processing due to the Revit Project Model Document or its corresponding File is open. If the document is opened from the HBG, it will automatically close this Revit Project Model Document AND its coresponding File once HBG completes the process operation and the Project File will be ready for you to check in.");
            }
            else if (ProcessOS != "")
            {
                throw new Exception("Unable to finish processing due to the backup watcher process path is not found on this machine for the local Revit version. Please ensure you have installed the file from the proper site and there is not an 'error' in the content of the file step. If not, please contact support as there is possibly incorrect content in file step/sync.");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Autodesk.Revit.DB.Document GetActiveDocument(bool p_boolShowMsgIfNoDoc)
        {
            Autodesk.Revit.DB.Document doc = null;

            // The && chain stops at the first null link, so no step dereferences a null object.
            if ((CommandData != null) &&
                (CommandData.Application != null) &&
                (CommandData.Application.ActiveUIDocument != null) &&
                (CommandData.Application.ActiveUIDocument.Document != null)
               )
            {
                doc = CommandData.Application.ActiveUIDocument.Document;
            }

            // The dialog is only informational; null is still returned, so callers must handle it.
            if (doc == null && p_boolShowMsgIfNoDoc == true)
            {
                Autodesk.Revit.UI.TaskDialog.Show("Revit", "There must be an Revit Model Document loaded to perform this Action.", TaskDialogCommonButtons.Ok);
            }

            return doc;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowMessage(String p_StrMsg)
        {
            System.Windows.MessageBox.Show(p_StrMsg, "Revit Sync", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowException(Exception pException, string pStrshortMessage, System.Windows.Forms.IWin32Window pOwner)
        {
            Exception theRealException;
            // The second test catches whitespace-only messages. A null message short-circuits on
            // the first test, so Trim never runs on null. Example wrapped text: "Saving
            // failed\nAccess denied", with the original exception kept as the inner exception.
            if (string.IsNullOrEmpty(pStrshortMessage) || string.IsNullOrEmpty(pStrshortMessage.Trim()))
            {
                theRealException = pException;
            }
            else
            {
                theRealException = new Exception(string.Format("{0}\n{1}", pStrshortMessage, pException.Message), pException);
            }
            // The caption and the CAD details are read at call time, and the WinForms owner is
            // passed through unchanged.
            TELBEZO.Util.CommonDialogs.ExceptionDialog.ShowDialog(theRealException, GetApplicationCaption(), Assembly.GetExecutingAssembly(), ProcessOS, CadApplication, CadApplicationVersion, pOwner);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowException(Exception pException, string pStrshortMessage)
        {
            Exception theRealException;
            if (string.IsNullOrEmpty(pStrshortMessage) || string.IsNullOrEmpty(pStrshortMessage.Trim()))
            {
                theRealException = pException;
            }
            else
            {
                theRealException = new Exception(string.Format("{0}\n{1}", pStrshortMessage, pException.Message), pException);
            }
            // Same wrapping as the other overloads, but the dialog gets no owner window.
            TELBEZO.Util.CommonDialogs.ExceptionDialog.ShowDialog(theRealException, GetApplicationCaption(), Assembly.GetExecutingAssembly(), ProcessOS, CadApplication, CadApplicationVersion, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowException(Exception pException, string pStrshortMessage, System.Windows.Window pOwner)
        {
            Exception theRealException = null;
            if (string.IsNullOrEmpty(pStrshortMessage) || string.IsNullOrEmpty(pStrshortMessage.Trim()))
            {
                theRealException = pException;
            }
            else
            {
                theRealException = new Exception(string.Format("{0}\n{1}", pStrshortMessage, pException.Message), pException);
            }
            // WindowWrapper adapts the WPF window to the owner type the dialog takes; a null
            // window passes a null owner.
            TELBEZO.Util.CommonDialogs.ExceptionDialog.ShowDialog(theRealException, GetApplicationCaption(), Assembly.GetExecutingAssembly(), ProcessOS, CadApplication, CadApplicationVersion, pOwner == null ? null : new WindowWrapper(pOwner));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string StripDriveLetter(String sWorkingLocation)
        {
            // The input needs at least two characters, or Substring throws
            // ArgumentOutOfRangeException. "C:\Work\Job" becomes "\Work\Job", while a UNC path
            // such as "\\srv\share" is returned unchanged.
            if (sWorkingLocation.Substring(1, 1) == ":")
                sWorkingLocation = sWorkingLocation.Substring(2);

            return sWorkingLocation;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetFileNamePrefix(string p_StrFileName)
        {
            // Anchored at the start: seven digits, a dash, nine or ten digits, and a dash.
            // "1234567-123456789-Model.rvt" matches "1234567-123456789-", and Substring(2) gives
            // "34567-123456789-".
            Regex r = new Regex(@"^[0-9]{7}-[0-9]{9,10}-");
            Match match = r.Match(p_StrFileName);
            if (match.Value != "")
                return match.Value.Substring(2);

            // Names without that numeric prefix fall back to the text before the first dash.
            return GetShortFileName(p_StrFileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetShortFileName(string p_StrFileName)
        {
            string sFileNameShort = "";
            // Returns the text before the first dash only when that dash is at index 3 or later.
            // "ABCD-x" gives "ABCD", "AB-x" gives "", and a name with no dash gives "" because
            // IndexOf returns -1.
            int dashPos = p_StrFileName.IndexOf("-");
            if ((dashPos < p_StrFileName.Length) && (dashPos > 2))
                sFileNameShort = p_StrFileName.Substring(0, dashPos);

            return sFileNameShort;
        }
    }
}
