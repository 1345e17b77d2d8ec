using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using TELBEZO.Authentication.AddIns;
using TELBEZO.Authentication.Shared;
using TELBEZO.PAL.CommonSettings;
using TELBEZO.PAL.Shared;

namespace TELBEZO.HIVE.PAL.Revit
{
    /// <summary>
    /// What the PAL add-in keeps of its host, its settings and its user.
    /// </summary>
    static partial class Common
    {
        internal static UIControlledApplication UIControlledApplication;
        internal static UIApplication TheUIApplication;
        internal static string RevitVersion;
        internal static string RevitSubVersion;
        internal static string RevitLanguage;
        internal static string ReviAllUsersAddinsLocation;
        internal static string RevitSubVersionNumber;
        internal static string JournalLogInformation;

        /// <summary>
        /// The addresses posted to: the PAL service of the settings (read by ReadAppSettingsFromDataBase).
        /// </summary>
        internal static string ApiUrl;
        internal static string PostingURL;
        internal static string EndPoint;

        internal static readonly Guid HIVE_PLUGIN_GUID = new Guid("5C2B0F4E-8D3A-4B7E-9E61-2F4A7C9D1B30");
        internal const string IINNFRSession_VendorId = "TELBEZO";
        internal const string usageFeatureStr = "PAL";
        internal const string GetPALNameFromGUID = "TELBEZO.HIVE.PAL.Revit";
        internal static string PostingOptions => HIVE_PLUGIN_GUID.ToString();
        internal static string Client => typeof(Common).Assembly.GetName().Version.ToString();

        /// <summary>
        /// The sessions of the documents by name, shared by the add-in's pieces.
        /// </summary>
        internal static Dictionary<string, Guid> SharedDocIds = new Dictionary<string, Guid>();

        internal static string DefaultViewName = string.Empty;

        private static Guid s_localGuid;

        internal static UIApplication CommandUtils => TheUIApplication;

        internal static string Destination => string.IsNullOrEmpty(s_strLoggingPath) ? new ServiceSettings().LogDirectory : s_strLoggingPath;

        /// <summary>
        /// Reads the PAL service settings: the queue and log folders, the post mode and the service's address.
        /// </summary>
        internal static void ReadAppSettingsFromDataBase()
        {
            getCommonSettings();
            ApiUrl = SettingsService.Endpoint;
        }

        internal static string GetUserName() => Environment.UserName;

        internal static string GetMachineName() => Environment.MachineName;

        internal static string GetRevitVersion() => RevitVersion;

        internal static string CurrentBIM360User => Environment.UserName;

        internal static string GetApplicationId() => AddIn.Deployment.Id.ToString();

        /// <summary>
        /// The id of the signed-in user.
        /// </summary>
        internal static string GetCurrentUserGuid() => new AddInAuthentication(AddIn.Deployment.Name, AuthenticationEnvironment.Production).GetSignedInUser().Id.ToString();

        internal static string GetUserGuid() => GetCurrentUserGuid();

        internal static bool IsValidGuid(string text) => Guid.TryParse(text, out _);

        internal static void SetLocalGuid(Guid localGuid) => s_localGuid = localGuid;

        /// <summary>
        /// The guid of this Revit session of the user (see PostingUtils.InitLocalSessionGuid).
        /// </summary>
        internal static Guid LocalGuid => s_localGuid;

        internal static DateTimeOffset GetPalDateTimeOffset(DateTime time) => new DateTimeOffset(time);

        internal static DateTimeOffset GetLogDate(DateTime time) => GetPalDateTimeOffset(time);

        /// <summary>
        /// The folder of a file's path, with Windows or Revit server separators ("\\srv\models\a.rvt" gives
        /// "\\srv\models").
        /// </summary>
        internal static string ParseFolderPath(string path)
        {
            int last = string.IsNullOrEmpty(path) ? -1 : path.LastIndexOfAny(new[] { '\\', '/' });
            return last < 0 ? string.Empty : path.Substring(0, last);
        }

        /// <summary>
        /// The server of a central model: the host of a UNC path or of a Revit server path (RSN://host/...); none for
        /// a local path.
        /// </summary>
        internal static string GetCentralFileServerName(string centralPath)
        {
            if (string.IsNullOrEmpty(centralPath))
            {
                return null;
            }
            string rest = centralPath.StartsWith(@"\\") ? centralPath.Substring(2) : centralPath.StartsWith("RSN://", StringComparison.OrdinalIgnoreCase) ? centralPath.Substring(6) : null;
            return rest?.Split('\\', '/')[0];
        }

        /// <summary>
        /// Whether the model was opened with an audit: the journal records the Audit box of the open dialog after the
        /// file name of each open; the last open whose file name is the model's tells.
        /// </summary>
        internal static bool GetIsAudit(string shortFileName)
        {
            try
            {
                string journal = TheUIApplication?.Application.RecordingJournalFilename;
                using (var reader = new StreamReader(new FileStream(journal, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    bool thisModel = false, audit = false;
                    foreach (string l in reader.ReadToEnd().Split('\n'))
                    {
                        if (l.Contains("\"File Name\"")) { thisModel = string.Equals(l.TrimEnd().TrimEnd('"').Split('"', '\\', '/').Last(), shortFileName, StringComparison.OrdinalIgnoreCase); audit &= !thisModel; }
                        else if (thisModel && l.Contains("Control_Revit_Audit")) { audit = l.TrimEnd().EndsWith("True"); }
                    }
                    return audit;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The name of the host's process, which each of its sessions runs as.
        /// </summary>
        internal static string GetAnsiFileSessionApplicationName() => Process.GetCurrentProcess().ProcessName;

        /// <summary>
        /// The host's other sessions still running.
        /// </summary>
        internal static int GetNumberAnsiFileSessionsApplicationRevit(string applicationName) => Process.GetProcessesByName(applicationName).Count(p => p.Id != Process.GetCurrentProcess().Id);

        /// <summary>
        /// The host's sessions running on this machine, this one included.
        /// </summary>
        internal static int GetRunningSessionCount(string userGuid) => Process.GetProcessesByName(GetAnsiFileSessionApplicationName()).Length;
    }
}
