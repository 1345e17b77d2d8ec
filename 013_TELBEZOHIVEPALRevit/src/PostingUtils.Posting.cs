using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using TELBEZO.PAL.Shared;

namespace TELBEZO.HIVE.PAL.Revit
{
    public static partial class PostingUtils
    {
        internal static Guid myPALAddInGUID => Common.HIVE_PLUGIN_GUID;

        /// <summary>
        /// The posting addresses: the PAL service of the settings.
        /// </summary>
        internal static void ReadPostingSettings()
        {
            Common.PostingURL = Common.EndPoint = Common.ApiUrl;
        }

        /// <summary>
        /// The add-in's log file in a folder.
        /// </summary>
        internal static string GetLogFilename(string folder) => Path.Combine(folder ?? string.Empty, Common.GetPALNameFromGUID + ".log");

        /// <summary>
        /// Revit has started: the user's session guid is taken up (a new one for the first Revit of the user) and the
        /// analytics helper is started unless the user runs one.
        /// </summary>
        internal static void ApplicationStartedTime(DateTimeOffset startTime, bool notifyCloud, string feature)
        {
            InitLocalSessionGuid(startTime, notifyCloud, Common.s_strQueuePath);
            IsOwnAnalytics();
        }

        /// <summary>
        /// Revit is closing: the user's session guid file goes.
        /// </summary>
        internal static void ApplicationClosedTime(string feature)
        {
            DeleteLocalGuid(Common.s_strQueuePath);
        }

        /// <summary>
        /// Posts a log as JSON to a route of the PAL service. What cannot be posted goes to the queue folder, for the
        /// poster to send later (workshared models only).
        /// </summary>
        internal static async Task<bool> PostAsync(object log, string route, Guid docGuid, bool isWorkshared, string url)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(45) })
                using (var content = new StringContent(JsonConvert.SerializeObject(log), Encoding.UTF8, "application/json"))
                using (var response = await client.PostAsync(url.TrimEnd('/') + "/" + route, content))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }
                    MyLogger.GetInstance().AddToLog("Posting to " + route + ": " + (int)response.StatusCode + " " + response.ReasonPhrase, true, false);
                }
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Posting to " + route + ": " + ex.Message, true, false);
            }
            return await WriteToCloudQueueAsync(log, route.Replace('/', '_'), docGuid, isWorkshared, Common.s_strQueuePath);
        }

        internal static Task<bool> PostSessionDataAsync(object data, string endpoint, Guid id, bool isWorkshared, Guid addInGuid) => PostAsync(data, endpoint, id, isWorkshared, Common.ApiUrl);

        internal static Task<bool> SendLinks(List<LogLinkObj> links, Guid addInGuid, Guid docSessionId, bool isWorkshared, string url) => PostAsync(links, "LogLink/SaveLinks", docSessionId, isWorkshared, url);

        internal static Task<bool> LogAddinInformationAsync(List<LogAddInObj> addIns, string url, Guid docGuid, bool isWorkshared, string postingOptions) => PostAsync(addIns, "LogAddIn/SaveAddIns", docGuid, isWorkshared, url);

        /// <summary>
        /// Marks a workshared model's session in the log folder: "central model;session guid" in a file named after the
        /// journal (see NotifyViaTaskDialog); the mark goes when the last model closes.
        /// </summary>
        internal static void StoreSessionData(Document doc, string centralFileName, Guid sessionGuid, Guid addInGuid, string vendorId)
        {
            NotifyViaTaskDialog(doc, centralFileName, sessionGuid, Common.s_strLoggingPath, Common.s_strLoggingPath);
        }

        internal static void ClearSessionData(Document doc, string centralFileName, string url) => SessionHelperCloudNotify(doc, centralFileName, Common.s_strLoggingPath);

        /// <summary>
        /// The session's first model: the session's journal goes to the log.
        /// </summary>
        internal static void LogSessionJournal(string journalFile) => MyLogger.GetInstance().AddToLog("Journal of the session: " + journalFile, false, true);
    }
}
