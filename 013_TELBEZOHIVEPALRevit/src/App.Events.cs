using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using TELBEZO.PAL.Shared;
using TELBEZO.PAL.Shared.Requests;

namespace TELBEZO.HIVE.PAL.Revit
{
    /// <summary>
    /// The members that App's pieces call and none of them holds: most hand on to the piece that does the work under
    /// another name (the event dispatcher of App.EventDispatcher.cs, the counters and lists of App.DocumentEvents.cs,
    /// App.Logs.cs and App.ModelProperties.cs); the web calls post to and read from the PAL service of the settings.
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// The hash of the links last posted for each document session.
        /// </summary>
        internal static Dictionary<Guid, string> myHashKeys = new Dictionary<Guid, string>();

        private readonly Dictionary<Guid, string> initialWarningsHashes = new Dictionary<Guid, string>();

        /// <summary>
        /// The hash of the view types last posted for each document session.
        /// </summary>
        public Dictionary<Guid, string> ViewTypesPAL { get; set; } = new Dictionary<Guid, string>();

        /// <summary>
        /// The documents open in Revit.
        /// </summary>
        private static List<Document> UIDocuments
        {
            get
            {
                var documents = new List<Document>();
                if (Common.TheUIApplication != null)
                {
                    foreach (Document document in Common.TheUIApplication.Application.Documents)
                    {
                        documents.Add(document);
                    }
                }
                return documents;
            }
        }

        /// <summary>
        /// The document actions as the event dispatcher numbers them.
        /// </summary>
        private enum NumDocSessionRecords
        {
            Open = 0,
            Close = 1,
            BeforeSyncDocument = 4,
            AfterSyncDocument = 5
        }

        private void SubscribeToAllEvents(UIControlledApplication application) => SubscribeEvents(application);

        private void UnsubscribeFromAllEvents(UIControlledApplication application) => UnsubscribeEvents(application);

        private void WriteNewDocSessionRecords(NumDocSessionRecords action, Document doc, string viewName, int viewId) => DispatchDocumentEvent(doc, viewName, (int)action, viewId);

        private Guid GetGuidFromCentralFileFullPath(string centralFileName) => GetDocSessionGuid(centralFileName);

        private void WriteElementIdColOutReference(Guid docGuid, ICollection<ElementId> ids) => CollectAddedElements(docGuid, ids);

        private void WriteElementIdColOutDelete(Guid docGuid, ICollection<ElementId> ids) => CollectDeletedElements(docGuid, ids);

        private void WriteElementIdColOutModification(Guid docGuid, ICollection<ElementId> ids) => CollectModifiedElements(docGuid, ids);

        /// <summary>
        /// Counts the changes made in a view, which the event of leaving it reports.
        /// </summary>
        private void WriteLogDocSessionsFrement(Guid docGuid, string viewName, int count) => AddActionCount(docGuid, viewName, count);

        private void ResetPrintingSheetListNameInstance() => ClearPrintedElementLists();

        private void ImplementPrintService() => ClearPrintedElementLists();

        /// <summary>
        /// Nothing to schedule: the poster (TELBEZO.PAL.Poster) uploads the queued files.
        /// </summary>
        private void scheduleCSVUpload()
        {
        }

        private Dictionary<Guid, string> GetInitialWarningsHashes() => initialWarningsHashes;

        private List<LogWarningSummaryObj> GetWarningSummaries(List<LogWarningObj> warnings) => SummarizeWarnings(warnings);

        private void CompareWarnings(Guid docId, List<LogWarningObj> warnings, bool isInitial, out List<LogWarningObj> divergent) => SaveNewWarningHashes(docId, warnings, isInitial, out divergent);

        private static bool HaveViewsChanged(List<LogViewTypeObj> views, Guid docId) => HaveViewTypesChanged(views, docId);

        private void OnUserSignedIn(Guid organizationId, Guid userId, string displayName) => PostUserMap(organizationId, userId, displayName);

        /// <summary>
        /// The proxy of the add-in's configuration file (TELBEZO.HIVE.PAL.Revit.dll.config), when it has one.
        /// </summary>
        private void ReadAppDotConfigSettings()
        {
            var settings = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings;
            proxyServerUser = settings["ProxyServerUser"]?.Value;
            proxyServerPassword = settings["ProxyServerPassword"]?.Value;
        }

        /// <summary>
        /// The session record of a document, as the add-in keeps it.
        /// </summary>
        private static Task<LogObject<LogDocSessionObj>> GetDocSessionAsync(Document doc, string centralFileName)
        {
            LogDocSessionExpandedObj session = FindDocSession(centralFileName);
            return Task.FromResult(session == null ? null : new LogObject<LogDocSessionObj> { Data = new LogDocSessionObj { UserIdHive = session.UserName, UserCenter = session.UserCenter } });
        }

        private Task<LogDocSessionExpandedObj> GetDocSessionAsync(Document doc, string centralFileName, DateTime actionDate, bool isWorkshared) => Task.FromResult(FindDocSession(centralFileName));

        private static LogDocSessionExpandedObj FindDocSession(string centralFileName)
        {
            Instance.DocSessionRecords.TryGetValue(Instance.GetDocSessionGuid(centralFileName), out LogDocSessionExpandedObj session);
            return session;
        }

        private Task GePALDesignPostAsync(LogDesignObj design) => PostingUtils.PostAsync(design, "LogDesign/SaveDesign", Guid.Empty, true, Common.ApiUrl);

        private Task PostAppUserLogEventAsync(LogEventObj log) => PostingUtils.PostAsync(log, EncryptedStrings.Get(7980), log.DocSessionId, true, Common.ApiUrl);

        private Task PostMachineLogAsync(LogMachineObj log) => PostingUtils.PostAsync(log, EncryptedStrings.Get(8046), log.DocSessionId, true, Common.ApiUrl);

        private Task ProcessViewTypes(List<LogViewTypeObj> views) => PostingUtils.PostAsync(views, EncryptedStrings.Get(8228), views[0].DocSessionId, true, Common.ApiUrl);

        private static Task<LogObject<LogEventObj>> GetEventLogAsync(LogEventObj log) => Task.FromResult(new LogObject<LogEventObj> { Data = log });

        private static Task<List<EffectiveDateRange>> GePALClocksAsync(LogMachineObj machine) => GetAsync<List<EffectiveDateRange>>("LogClock/GetClocks?clockId=" + machine.ClockId);

        private static Task<LogObject<LogFileObj>> GetFileAsync(Guid fileId, string filePath) => GetAsync<LogObject<LogFileObj>>("LogFile/GetFile?fileId=" + fileId + "&filePath=" + Uri.EscapeDataString(filePath ?? string.Empty));

        private static Task<LogObject<LogFileObj>> GetRetryAnonymousFileAsync(string filePath, string centralFilePath) =>
            GetAsync<LogObject<LogFileObj>>("LogFile/GetRetryAnonymousFile?filePath=" + Uri.EscapeDataString(filePath) + "&centralFilePath=" + Uri.EscapeDataString(centralFilePath));

        /// <summary>
        /// Reads a record of the PAL service; none when it cannot be read.
        /// </summary>
        private static async Task<T> GetAsync<T>(string route)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(45) })
                {
                    return JsonConvert.DeserializeObject<T>(await client.GetStringAsync(Common.ApiUrl.TrimEnd('/') + "/" + route));
                }
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Reading " + route + ": " + ex.Message, true, false);
                return default(T);
            }
        }

        /// <summary>
        /// Posts the close event of a summarised document.
        /// </summary>
        private void AddEventLog(Document doc, Guid docId, string centralFileName, bool isWorkshared, LogSummaryObj summary, List<EffectiveDateRange> dateRanges) =>
            PostEventLog(BuildEventLog(doc, centralFileName, docId, summary.EventId, (int)TELBEZORevitActivityEvents.Close, null, null, 0, 0, 0, DateTime.Now, isWorkshared), isWorkshared);

        /// <summary>
        /// System.Convert, with the GUID of a log's session.
        /// </summary>
        private static class Convert
        {
            internal static Guid ToGuid(object value) => value is Guid guid ? guid : Guid.Parse(System.Convert.ToString(value));

            internal static int ToInt32(object value) => System.Convert.ToInt32(value);
        }
    }
}
