using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Autodesk.Revit.UI;
using TELBEZO.PAL.Shared;

namespace TELBEZO.HIVE.PAL.Revit
{
    /// <summary>
    /// App's pieces come from two copies of the class: one is App.cs, App.Posts.cs and parts of App.DocumentEvents.cs,
    /// App.Logs.cs and App.ModelProperties.cs, the other App.Setup.cs, App.EventDispatcher.cs and the rest of those
    /// three. What the second copy's pieces use and no piece declares is declared here: their own state, the running
    /// add-in, and the few members with a body of their own that they call.
    /// </summary>
    public partial class App
    {
        // The second copy's own state.
        private bool isDocWorkshared;
        private PropertyChangedEventHandler propertyChanged;
        private RevitCommandId postedCommandId;
        private string viewActivatingDocPath;
        private string viewActivatedDocPath;
        private string refreshType;
        private string totalViewCt;
        private string totalSheetCt;
        private string warningCt;
        private string warningTypeCt;
        private string linkCt;
        private string lastSTCDateTime;
        private string lastSTCDuration;
        private int roomOrSpace;
        private Dictionary<string, DateTime> viewStartTimes;
        private List<string> failedPrintViewNames;
        private List<string> printedViewNames;
        private Dictionary<Guid, EventIdAndTime> syncEventCounters;
        private Dictionary<Guid, EventIdAndTime> saveEventCounters;
        private Dictionary<Guid, EventIdAndTime> viewEventCounters;
        private Dictionary<Guid, Dictionary<string, int>> viewActionCounts;
        private Dictionary<Guid, List<MyElementInfo>> addedElements;
        private Dictionary<Guid, List<MyElementInfo>> deletedElements;
        private Dictionary<Guid, List<MyElementInfo>> modifiedElements;
        private List<MyItem> roomsAsMyItem;
        private List<MyItem> levelAsMyItem;
        private List<MyPair> roomsOrSpacesByLevel;
        private List<MyPair> roomsByLevel;
        private List<MyPair> spacesByLevel;
        private List<MyPair> familyCountsByCat;
        private LogDocSessionExpandedObj docSession;
        private Dictionary<Guid, LogDocSessionExpandedObj> docSessionRecords;
        private Dictionary<string, Guid> docIds;
        private List<LogViewTypeObj> viewTypes;
        private Dictionary<Guid, MyPair> lastSTCs;
        private List<LogWarningObj> warnings;
        private List<WarningHashObj> docWarningItemHashes;
        private List<LogAddInObj> addIns;
        private ObservableCollection<LogLinkObj> externalLinks;
        private List<MyVport> vports;

        /// <summary>
        /// The running add-in.
        /// </summary>
        internal static App Instance => myapp;

        /// <summary>
        /// The synchronisation that ended is no longer tracked.
        /// </summary>
        private void RemoveSyncEventCounter(Guid docId) => syncEventCounters.Remove(docId);

        /// <summary>
        /// Posts a print job of the print set's kind.
        /// </summary>
        private async void PostPrintSet(LogPrintSet printLog) => await PostingUtils.PostAsync(printLog, EncryptedStrings.Get(8172), printLog.DocSessionId, true, Common.ApiUrl);

        /// <summary>
        /// Posts a summary of the summary log's kind.
        /// </summary>
        private Task PostSummaryAsync(LogSummaryObj log) => PostingUtils.PostAsync(log, EncryptedStrings.Get(8198), log.DocSessionId, true, Common.ApiUrl);

        /// <summary>
        /// A document's first summary: nothing more is posted than the open event already posts.
        /// </summary>
        private void PostInitialSummary()
        {
        }
    }
}
