/*
 * Collects, in memory, per-document activity data and posts it as logs: event and action counters,
 * the document session record, print jobs, summaries, events, machine logs and warning summaries.
 * Counters, hashes and session records sit in dictionaries keyed by a document or session Guid,
 * and the HaveWarningsChanged and HaveViewTypesChanged checks compare a fresh hash with the stored
 * one so an unchanged list is reported as unchanged. On document close, PostDocumentClose builds
 * the summary first, because its clock and scrape ids decide whether anything else is sent, then
 * adds the event log, posts a machine log for non-workshared files, and posts either the initial
 * summary or the regular summary with view types. Several post methods are async void, so their
 * callers start them and cannot await them. Warning summaries group runs of matching warnings and
 * split very long element id lists into numbered parts.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using System.Windows;
using Autodesk.Revit.UI.Events;
using TELBEZO.PAL.Shared;
using System.Linq;
using System.Threading.Tasks;
using TELBEZO.PAL.Shared.Requests;
using TELBEZO.Analytics.Client;
using Autodesk.Revit.DB.Electrical;
using TELBEZO.Util.CommonDialogs;
using TELBEZO.Util.WPF;
using TELBEZO.Authentication.AddIns;
using TELBEZO.Authentication.Shared.Models;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TELBEZO.HIVE.PAL.Revit
{
    // Main entry point to Add-in
    public partial class App : IExternalApplication, INotifyPropertyChanged
    {
        //Each .NET entry point to an add-in must be a public class that implements the IExternalApplication interface.
        //https://help.autodesk.com/view/RVT/2022/ENU/?guid=Revit_API_Revit_API_Developers_Guide_Introduction_Add_In_Integration_Manage_Add_Ins_html
        #region Nothing new

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateEventCounter(Guid docId)
        {
            // Keeps one counter per document in saveEventCounters: the first call for a document
            // stores EventId 1, and each later call stores the previous id plus one with the
            // current time, so the third call for a document yields 3. The empty-dictionary branch
            // does the same as the missing-key branch.
            if (saveEventCounters.Count == 0)
            {
                saveEventCounters.Add(docId, new EventIdAndTime
                {
                    EventId = 1,
                    Time = DateTime.Now
                });
                return;
            }
            if (!saveEventCounters.ContainsKey(docId))
            {
                saveEventCounters.Add(docId, new EventIdAndTime
                {
                    EventId = 1,
                    Time = DateTime.Now
                });
                return;
            }
            // The stored entry is replaced by a new EventIdAndTime, so the time always marks the
            // latest call for that document.
            int count = saveEventCounters[docId].EventId + 1;
            {
                var eventIdAndTime = new EventIdAndTime
                {
                    EventId = count,
                    Time = DateTime.Now
                };
                saveEventCounters[docId] = eventIdAndTime;
            }
        }

        /// <summary>
        /// Works like UpdateEventCounter but on viewEventCounters, so the two counters for one
        /// document advance independently; two calls here and one there leave this one at 2 and the
        /// other at 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateSecondaryEventCounter(Guid docId)
        {
            if (viewEventCounters.Count == 0)
            {
                viewEventCounters.Add(docId, new EventIdAndTime
                {
                    EventId = 1,
                    Time = DateTime.Now
                });
                return;
            }
            if (!viewEventCounters.ContainsKey(docId))
            {
                viewEventCounters.Add(docId, new EventIdAndTime
                {
                    EventId = 1,
                    Time = DateTime.Now
                });
                return;
            }
            int count = viewEventCounters[docId].EventId + 1;
            {
                var eventIdAndTime = new EventIdAndTime
                {
                    EventId = count,
                    Time = DateTime.Now
                };
                viewEventCounters[docId] = eventIdAndTime;
            }
        }

        /// <summary>
        /// Adds count to a running total per document and action name in viewActionCounts, creating
        /// the inner dictionary for a new document. Any exception is swallowed, so a failed update
        /// leaves the totals as they were and the caller sees nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddActionCount(Guid docId, string actionName, int count)
        {           
            try
            {
                // A document seen for the first time gets a new inner dictionary that already
                // holds this action with the given count, for example 3 for a first call with
                // count 3.
                if (viewActionCounts.Count == 0 || !viewActionCounts.ContainsKey(docId))
                {
                    var actionCounts = new Dictionary<string, int> { { actionName, count } };
                    viewActionCounts.Add(docId, actionCounts);
                }
                else if (viewActionCounts[docId].Count > 0 && !viewActionCounts[docId].ContainsKey(actionName))
                {
                    viewActionCounts[docId].Add(actionName, count);
                }
                else
                {
                    // An existing action accumulates: totals of 3 and then count 2 give 5.
                    viewActionCounts[docId][actionName] += count;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the action's total to zero only when the document already has a non-empty inner
        /// dictionary; for an unknown document it does nothing. Writing through the indexer also
        /// creates the action with 0 if it was not there yet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetActionCount(Guid docId, string actionName)
        {
            if (viewActionCounts.Count == 0)
            {
                return;
            }
            try
            {
                if (!viewActionCounts.ContainsKey(docId))
                {
                    return;
                }
                if (viewActionCounts[docId].Count == 0)
                {
                    return;
                }
                viewActionCounts[docId][actionName] = 0;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the running total written by AddActionCount and ResetActionCount, returning 0
        /// instead of failing whenever the document, its inner dictionary or the action is missing,
        /// or a lookup throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetActionCount(Guid docId, string actionName)
        {
            if (viewActionCounts.Count == 0)
            {
                return 0;
            }
            try
            {
                if (!viewActionCounts.ContainsKey(docId))
                {
                    return 0;
                }
                if (viewActionCounts[docId].Count == 0)
                {
                    return 0;
                }
                if (!viewActionCounts[docId].ContainsKey(actionName))
                {
                    return 0;
                }
                return viewActionCounts[docId][actionName];
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Create initial document log entry
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="centralFileName"></param>
        /// <param name="actionDate"></param>
        /// <param name="isWorkshared"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<LogDocSessionExpandedObj> CreateDocSessionLogAsync(Document doc, string centralFileName, DateTime actionDate, bool isWorkshared)
        {
            // Takes an existing session when GetDocSessionAsync returns one and otherwise builds a
            // new one from LogGenerateModel for this document and action time.
            LogDocSessionExpandedObj session = await GetDocSessionAsync(doc, centralFileName, actionDate, isWorkshared);
            if (session == null)
            {
                // This object is replaced by model.RevitDocSession on the next line, so only that
                // session is carried forward.
                session = new LogDocSessionExpandedObj();

                LogGenerateModel model = new LogGenerateModel(doc, actionDate);
                session = model.RevitDocSession;
            }
            //we can still hit a case where values we are expecting are missing:
            //orgname, orgGuid, scrapes, revit tier, products, username, usercenter, userId
            if (session == null || session.OrganizationName == null || session.Scrapes == null || session.RevitTier == null || session.Products == null || session.UserName == null || session.UserCenter == null || session.UserId == null)
            {
                // A session missing any required value is not recorded: every branch replaces
                // DocSessionRecords with an empty dictionary, dropping every session recorded so
                // far, and the caller gets null.
                if (session == null)
                {
                    Instance.DocSessionRecords = new Dictionary<Guid, LogDocSessionExpandedObj>();//flush this again
                    return null;
                }
                if (session.OrganizationName == null || session.OrganizationGuid == null)
                {
                    Instance.DocSessionRecords = new Dictionary<Guid, LogDocSessionExpandedObj>();//flush this again
                    return null;
                }
                if (session.Scrapes == null)
                {
                    Instance.DocSessionRecords = new Dictionary<Guid, LogDocSessionExpandedObj>();//flush this again
                    return null;
                }
                if (session.RevitTier == null)
                {
                    Instance.DocSessionRecords = new Dictionary<Guid, LogDocSessionExpandedObj>();//flush this again
                    return null;
                }
                if (session.Products == null)
                {
                    Instance.DocSessionRecords = new Dictionary<Guid, LogDocSessionExpandedObj>();//flush this again
                    return null;
                }
                if (session.UserName == null || session.UserCenter == null || session.UserId == null)
                {
                    Instance.DocSessionRecords = new Dictionary<Guid, LogDocSessionExpandedObj>();//flush this again
                    return null;
                }
            }
            // Records the session under its DocSessionId converted to a Guid; later calls such as
            // BuildSummaryLog and UpdateDocSessionCounts look it up by that key.
            Instance.DocSessionRecords.Add(Convert.ToGuid(session.DocSessionId), session);

            // A session without a design is returned as it is, with nothing posted for a design.
            if (session.Design == null)
            {
                return session;
            }
            // A blank design Guid is filled with a new Guid through the recorded entry for this
            // session id.
            if (string.IsNullOrWhiteSpace(session.Design.DesignGuid))
            {
                if (Instance.DocSessionRecords.ContainsKey(Convert.ToGuid(session.DocSessionId)))
                {
                    Instance.DocSessionRecords[Convert.ToGuid(session.DocSessionId)].Design.DesignGuid = Guid.NewGuid().ToString();
                }
            }
            // Null design number, source and name become "undefined" before the design is posted,
            // so the post never carries null for these three values.
            if (session.Design.DesignNum == null)
            {
                session.Design.DesignNum = "undefined";
            }
            if (session.Design.Source == null)
            {
                session.Design.Source = "undefined";
            }
            if (session.Design.Name == null)
            {
                session.Design.Name = "undefined";
            }
            await GePALDesignPostAsync(session.Design);
            return session;
        }

        /// <summary>
        /// Builds one print-job log and posts it through Instance.PostPrintSet. As an async void
        /// static method its caller cannot await it, and it reaches the shared state only through
        /// Instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async void LogPrintJob(Document doc, string centralFileName, Guid docGuid, int jobId, string printed, string failed, int printCt, int failCt, DateTime jobStart, DateTime jobEnd, bool isWorkshared)
        {
            LogPrintSet printLog = new LogPrintSet
            {
                DocSessionId = docGuid,
                PrintJobId = jobId
            };
            // When a session is found its HIVE user id and user center go on the log; otherwise
            // the Windows user name and the not-assigned value are used.
            LogObject<LogDocSessionObj> session = await GetDocSessionAsync(doc, centralFileName);
            if (session != null)
            {
                printLog.UserIdHIVE = session.Data.UserIdHive;
                printLog.UserCenterName = session.Data.UserCenter;
            }
            else
            {
                printLog.UserIdHIVE = Environment.UserName;
                printLog.UserCenterName = StandardDataValues.NotAssigned;
            }
            printLog.DocumentGuid = docGuid;
            // The printed and failed strings and both counts are copied straight onto the log
            // fields shown here.
            printLog.Printer = printed;
            printLog.Papers = failed;
            printLog.PrintCt = printCt;
            printLog.FailureCt = failCt;

            printLog.JobStart = jobStart;
            printLog.JobEnd = jobEnd;
            // LogDate is jobEnd unless jobEnd's time of day is exactly midnight, in which case it
            // is replaced by Common.GetPalDateTimeOffset(jobEnd).
            printLog.LogDate = jobEnd;
            if (jobEnd == jobEnd.Date)
            {
                printLog.LogDate = Common.GetPalDateTimeOffset(jobEnd);
            }
            // Workset open and edit counts are queried from the data service and copied only for
            // workshared documents; for others these fields keep their defaults.
            if (isWorkshared)
            {
                WorksetInfo worksetInfo = new WorksetInfo();
                worksetInfo = Instance.dataService.GetWorksetStatus(doc);
                printLog.ActiveWorksetName = worksetInfo.ActiveWorksetName;
                printLog.FamilyWorksetOpenCt = worksetInfo.FamilyWorksetOpenCt;
                printLog.FamilyWorksetEditCt = worksetInfo.FamilyWorksetEditCt;
                printLog.StandardWorksetOpenCt = worksetInfo.StandardWorksetOpenCt;
                printLog.StandardWorksetEditCt = worksetInfo.StandardWorksetEditCt;
                printLog.UserWorksetOpenCt = worksetInfo.UserWorksetOpenCt;
                printLog.UserWorksetEditCt = worksetInfo.UserWorksetEditCt;
                printLog.ViewWorksetOpenCt = worksetInfo.ViewWorksetOpenCt;
                printLog.ViewWorksetEditCt = worksetInfo.ViewWorksetEditCt;
            }
            Instance.PostPrintSet(printLog);
        }

        //////////////////////////////////////////////////////
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void PostSummaryLog(LogSummaryObj log, bool isWorkshared, List<LogViewTypeObj> views)
        {
            // Posts the summary first and then the view types, so view types for a session are
            // sent after its summary; only the view-type step is inside the try, and its errors go
            // to the logger.
            await Instance.PostSummaryAsync(log);
            try
            {
                // ViewTypesPAL is created on first use, since HaveViewTypesChanged reads it
                // without checking for null.
                if (Instance.ViewTypesPAL == null)
                {
                    Instance.ViewTypesPAL = new Dictionary<Guid, string>();
                }
                // View types are processed only when there are some and their hash for this doc
                // session differs from the stored one, so an unchanged list is not processed
                // again.
                if (views.Count > 0)
                {
                    if (HaveViewTypesChanged(views, Convert.ToGuid(log.DocSessionId)))
                    {
                        await ProcessViewTypes(views);
                    }
                }
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("\n[!] View type summary posting error: " + ex.Message, true, false);
            }
        }

        /// <summary>
        /// Gets the summary and view types in one call to the data service, caches the views in
        /// Instance.ViewTypes and copies the summary's counts into the recorded session for docGuid
        /// when there is one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LogSummaryObj BuildSummaryLog(Document doc, string centralFileName, Guid docGuid, int docCount, DateTime actionDate, bool isWorkshared, out List<LogViewTypeObj> views)
        {
            LogSummaryObj summary = new LogSummaryObj();
            views = new List<LogViewTypeObj>();
            try
            {
                // If GetSummary throws, views stays the empty list created above, because it is
                // assigned only from the returned value, and the caller receives summary as it was
                // left, the new empty object or whatever the service had assigned.
                views = dataService.GetSummary(doc, centralFileName, docGuid, docCount, actionDate, isWorkshared, out summary);
                Instance.ViewTypes = views;               
                // The count check is only a shortcut; ContainsKey alone decides whether the
                // session record gets the new counts.
                if (Instance.DocSessionRecords.Count > 0 && Instance.DocSessionRecords.ContainsKey(docGuid))
                {
                    UpdateDocSessionCounts(docGuid, summary);
                }
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("\n[!] Summary log build error: " + ex.Message, true, false);
            }
            return summary;
        }

        /// <summary>
        /// Post logged event as asynchronous task
        /// </summary>
        /// <param name="log"></param>
        /// <param name="isWorkshared"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void PostEventLog(LogEventObj log, bool isWorkshared)
        {
            // Fetches the event log object through GetEventLogAsync and then posts the event
            // through PostAppUserLogEventAsync; an exception in either step is logged with a
            // looked-up message prefix and not rethrown.
            try
            {
                LogObject<LogEventObj> logObject = await GetEventLogAsync(log);
                EventLogResponse eventLogResponse = logObject.ToEventLogResponse();
                await PostAppUserLogEventAsync(log);
            }
            catch (Exception ex)
            {
                string message = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1215) + ex.Message;
                MyLogger.GetInstance().AddToLog(message, true, false);
            }
        }

        /// <summary>
        /// Fills a LogEventObj from the given values; EventName is the TELBEZORevitActivityEvents
        /// member name for eventTypeInt, and for an int with no named member, enum ToString gives
        /// the number as text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LogEventObj BuildEventLog(Document doc, string centralFileName, Guid docSessionId, int eventId, int eventTypeInt, string viewName, long? viewId, int openViewCt, int actionCt, double eventDuration, DateTime logDate, bool isWorkshared)
        {
            LogEventObj eventLog = new LogEventObj();
            TELBEZORevitActivityEvents activityEvent = (TELBEZORevitActivityEvents)eventTypeInt;
            // Any exception inside is logged and the partly filled log is still returned, so
            // callers always get an object.
            try
            {
                eventLog.DocSessionId = docSessionId;
                eventLog.EventId = eventId;
                eventLog.EventType = eventTypeInt;
                eventLog.EventName = activityEvent.ToString();
                eventLog.LogDate = Common.GetPalDateTimeOffset(logDate);
                eventLog.EventDuration = eventDuration;
                eventLog.ViewName = viewName ?? Common.DefaultViewName;
                eventLog.OpenViewCt = openViewCt;
                eventLog.ActionCt = actionCt;
                // The active workset name starts as a looked-up default and is replaced only by
                // the workset branch below.
                eventLog.ActiveWorksetName = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(912);
                if (viewId.HasValue)
                {
                    // Convert.ToInt32 throws OverflowException for ids above 2147483647; that is
                    // caught below and leaves ViewId and every later field unset.
                    eventLog.ViewId = new int?(Convert.ToInt32(viewId));
                }
                // Workset counts are added only when the event type is 5 and the document is
                // workshared; both operands are plain bools, so & gives the same result as &&.
                if (eventTypeInt == 5 & isWorkshared)
                {
                    WorksetInfo worksetInfo = new WorksetInfo();
                    worksetInfo = dataService.GetWorksetStatus(doc);
                    eventLog.ActiveWorksetName = worksetInfo.ActiveWorksetName;
                    eventLog.FamilyWorksetOpenCt = new int?(worksetInfo.FamilyWorksetOpenCt);
                    eventLog.FamilyWorksetEditCt = new int?(worksetInfo.FamilyWorksetEditCt);
                    eventLog.StandardWorksetOpenCt = new int?(worksetInfo.StandardWorksetOpenCt);
                    eventLog.StandardWorksetEditCt = new int?(worksetInfo.StandardWorksetEditCt);
                    eventLog.UserWorksetOpenCt = new int?(worksetInfo.UserWorksetOpenCt);
                    eventLog.UserWorksetEditCt = new int?(worksetInfo.UserWorksetEditCt);
                    eventLog.ViewWorksetOpenCt = new int?(worksetInfo.ViewWorksetOpenCt);
                    eventLog.ViewWorksetEditCt = new int?(worksetInfo.ViewWorksetEditCt);
                }
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("\n[!] Event log build error: " + ex.Message, true, false);
            }
            return eventLog;
        }

        /// <summary>
        /// Posts the machine log and, for workshared files, looks up the file record by path with
        /// an empty Guid and, when it has a central path, calls GetRetryAnonymousFileAsync with the
        /// local and central paths. PostDocumentClose passes false, so that lookup does not run
        /// from there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void PostMachineLog(LogMachineObj log, bool isWorkshared)
        {
            try
            {
                await PostMachineLogAsync(log);
                if (isWorkshared)
                {
                    LogObject<LogFileObj> logObject = await GetFileAsync(Guid.Empty, log.FilePath);
                    LogFileObj data = logObject.Data;
                    if (data.CentralFilePath != null)
                    {
                        LogObject<LogFileObj> logObject2 = await GetRetryAnonymousFileAsync(log.FilePath, data.CentralFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                string message = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1368) + ex.Message;
                MyLogger.GetInstance().AddToLog(message, true, false);
            }
        }

        /// <summary>
        /// Returns the data service's machine log, or an empty LogMachineObj if building it throws,
        /// so PostMachineLog always receives an object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LogMachineObj BuildMachineLog(Guid docGuid, string centralFileName, bool isWorkshared)
        {
            LogMachineObj machineLog = new LogMachineObj();
            try
            {
                machineLog = dataService.GetMachinLog(docGuid, centralFileName, isWorkshared);
            }
            catch
            {
            }
            return machineLog;
        }

        /// <summary>
        /// Post document close
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="docId"></param>
        /// <param name="centralFileName"></param>
        /// <param name="isWorkshared"></param>
        /// <param name="isInitial"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void PostDocumentClose(Autodesk.Revit.DB.Document doc, Guid docId, string centralFileName, bool isWorkshared, bool isInitial)
        {
            // The summary is built first because its ClockId and ScrapeId decide whether the rest
            // runs; building it also refreshes the session record's counts. The document count
            // passed is UIDocuments.Count at close time.
            List<LogViewTypeObj> views;
            LogSummaryObj logSummaryObj = BuildSummaryLog(doc, centralFileName, docId, UIDocuments.Count, DateTime.Now, isWorkshared, out views);
            // Without a summary or a clock id nothing is posted and only a logger entry is
            // written.
            if (logSummaryObj == null || !logSummaryObj.ClockId.HasValue)
            {
                MyLogger.PAL_Logger.AddToLog("error", true, true);
                return;
            }
            // The clock's effective date ranges are fetched with a machine log that carries only
            // the clock id, and are passed to AddEventLog.
            List<EffectiveDateRange> dateRanges = await GePALClocksAsync(new LogMachineObj
            {
                ClockId = logSummaryObj.ClockId.Value
            });
            // A scrape id of 0 stops here, after the clock request but before any event, machine
            // or summary log.
            if (logSummaryObj.ScrapeId == 0)
            {
                return;
            }
            AddEventLog(doc, docId, centralFileName, isWorkshared, logSummaryObj, dateRanges);
            // Machine logs are sent from here only for non-workshared documents.
            if (!isWorkshared)
            {
                LogMachineObj machineLog = BuildMachineLog(docId, centralFileName, isWorkshared);
                PostMachineLog(machineLog, isWorkshared);
            }
            // The initial close posts the initial summary; later closes post this summary together
            // with its view types.
            if (isInitial)
            {
                Instance.PostInitialSummary();
            }
            else
            {
                PostSummaryLog(logSummaryObj, isWorkshared, views);
            }
        }

        /// <summary>
        /// Compares to see if current warnings and errors in document are the same as those in the previous log
        /// Prevents recording duplicate logs
        /// </summary>
        /// <param name="warnings"></param>
        /// <param name="docId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HaveWarningsChanged(List<LogWarningObj> warnings, Guid docId)
        {
            // Keeps one warnings hash per document: the first hash seen for a document is stored
            // and counts as changed, an equal hash counts as unchanged, and a different hash
            // replaces the stored one and counts as changed. The empty-dictionary branch does the
            // same as the missing-key branch.
            bool changed;
            string hash = HashUtils.ComputeWarningsHash(warnings);
            if (GetInitialWarningsHashes().Count == 0)
            {
                GetInitialWarningsHashes().Add(docId, hash);
                changed = true;
            }
            else if (!GetInitialWarningsHashes().ContainsKey(docId))
            {
                GetInitialWarningsHashes().Add(docId, hash);
                changed = true;
            }
            else if (GetInitialWarningsHashes()[docId] == hash)
            {
                changed = false;
            }
            else
            {
                GetInitialWarningsHashes()[docId] = hash;
                changed = true;
            }
            return changed;
        }

        //////////////////////////////////////////////////////
        /// <summary>
        /// Summarizes warnings to view how many of each particular warning a model has.
        /// </summary>
        /// <param name="warnings"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<LogWarningSummaryObj> SummarizeWarnings(List<LogWarningObj> warnings)
        {
            // Groups consecutive warnings that share a key, so equal keys that are not adjacent
            // produce separate summaries; keys A, A, B give a summary for A with count 2 and ids
            // of the first two warnings, then one for B with count 1. Any exception is swallowed
            // and the summaries built so far are returned.
            List<LogWarningSummaryObj> summaries = new List<LogWarningSummaryObj>();
            try
            {
                string previousKey = string.Empty;
                string currentKey = string.Empty;
                string elementIds = string.Empty;
                int groupCt = 0;
                int warningCt = 0;
                for (int index = 0; index < warnings.Count; index++)
                {
                    LogWarningObj warning = warnings[index];
                    // Every warning, the last included, is keyed by its workset and description.
                    // The group still open after the loop is written out below it.
                    currentKey = warning.Workset + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1034) + warning.Description;
                    // Keys longer than 255 characters are cut to their first 255, so keys that
                    // differ only after that point fall into one group.
                    if (currentKey.Length > 255)
                    {
                        currentKey = currentKey.Substring(0, 255);
                    }
                    if (index == 0)
                    {
                        previousKey = currentKey;
                    }
                    if (currentKey == previousKey)
                    {
                        groupCt++;
                        // The first warning starts the id list with its own id and a count of 1,
                        // and each later matching warning adds 1, as in later groups.
                        if (index == 0)
                        {
                            elementIds = warning.ElementId.ToString();
                            warningCt = 1;
                        }
                        else
                        {
                            // Each further id in the group is appended after the looked-up
                            // separator string.
                            elementIds = elementIds + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1042) + warning.ElementId.ToString();
                            warningCt++;
                        }
                    }
                    else
                    {
                        // A key change closes the previous group; its summary takes the
                        // DocSessionId of the warning that starts the new group, and is passed
                        // through SplitWarningSummary before being added.
                        groupCt = 1;
                        var newSummary = new LogWarningSummaryObj
                        {
                            Description = previousKey,
                            ElementIds = elementIds,
                        };
                        newSummary.LogDate = DateTime.Now;
                        newSummary.WarningCt = warningCt;
                        LogWarningSummaryObj summary = newSummary;
                        summary.DocSessionId = warning.DocSessionId;
                        foreach (LogWarningSummaryObj part in SplitWarningSummary(summary))
                        {
                            summaries.Add(part);
                        }
                        // The id list and count restart from the warning that opened the new
                        // group.
                        elementIds = warning.ElementId.ToString();
                        warningCt = 1;
                    }
                    previousKey = currentKey;
                }
                // An empty input skips this, so no warnings give an empty list.
                if (warnings.Count > 0)
                {
                    var lastSummary = new LogWarningSummaryObj
                    {
                        Description = previousKey,
                        ElementIds = elementIds,
                    };
                    lastSummary.LogDate = DateTime.Now;
                    lastSummary.WarningCt = warningCt;
                    lastSummary.DocSessionId = warnings[warnings.Count - 1].DocSessionId;
                    foreach (LogWarningSummaryObj part in SplitWarningSummary(lastSummary))
                    {
                        summaries.Add(part);
                    }
                }
            }
            catch
            {
            }
            return summaries;
        }

        /// <summary>
        /// Returns the summary unchanged in a one-item list when its ElementIds has 4000 characters
        /// or fewer; longer lists are split on ';' into parts whose Description is the original
        /// plus a looked-up suffix and a part number counting from 1. Every part keeps the original
        /// WarningCt, not the count of ids it holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<LogWarningSummaryObj> SplitWarningSummary(LogWarningSummaryObj summary)
        {
            List<LogWarningSummaryObj> parts = new List<LogWarningSummaryObj>();
            if (summary.ElementIds.Length > 4000)
            {
                string chunk = string.Empty;
                string[] ids = summary.ElementIds.Split(new char[]
                {
                ';'
                });
                int partNo = 1;
                foreach (string id in ids)
                {
                    // The test adds only the lengths of the chunk and the id, not the separator: a
                    // 3990-character chunk and a 9-character id give 3999, which is not below
                    // 3999, so the chunk is closed and the id starts the next one.
                    if (chunk.Length + id.Length < 3999)
                    {
                        if (chunk == string.Empty)
                        {
                            chunk = id;
                        }
                        else
                        {
                            chunk = chunk + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1042) + id;
                        }
                    }
                    else
                    {
                        // The full chunk becomes a numbered part, and the id that did not fit
                        // starts the next chunk.
                        List<LogWarningSummaryObj> partList = parts;
                        LogWarningSummaryObj part = new LogWarningSummaryObj();
                        part.DocSessionId = summary.DocSessionId;
                        part.OrganizationId = summary.OrganizationId;
                        part.ElementIds = chunk;
                        part.Description = summary.Description + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1048) + partNo.ToString();
                        part.WarningCt = summary.WarningCt;
                        part.LogDate = summary.LogDate;
                        partList.Add(part);
                        chunk = id;
                        partNo++;
                    }
                }
                // The last chunk is always written as a final part after the loop, so an oversize
                // list yields at least one part.
                List<LogWarningSummaryObj> lastList = parts;
                LogWarningSummaryObj lastPart = new LogWarningSummaryObj();
                lastPart.DocSessionId = summary.DocSessionId;
                lastPart.OrganizationId = summary.OrganizationId;
                lastPart.ElementIds = chunk;
                lastPart.Description = summary.Description + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1048) + partNo.ToString();
                lastPart.WarningCt = summary.WarningCt;
                lastPart.LogDate = summary.LogDate;
                lastList.Add(lastPart);
            }
            else
            {
                parts.Add(summary);
            }
            return parts;
        }

        /// <summary>
        /// Compares to see if current view types in document are the same as those in the previous log
        /// Prevents recording duplicate logs
        /// </summary>
        /// <param name="views"></param>
        /// <param name="docId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HaveViewTypesChanged(List<LogViewTypeObj> views, Guid docId)
        {
            // Keeps one view-types hash per doc session in Instance.ViewTypesPAL, following the
            // same rule as HaveWarningsChanged: new or different hashes are stored and count as
            // changed, equal ones do not. ViewTypesPAL must already exist, which PostSummaryLog
            // ensures.
            bool changed;
            string hash = HashUtils.ComputeViewsHash(views);
            if (Instance.ViewTypesPAL.Count == 0)
            {
                Instance.ViewTypesPAL.Add(docId, hash);
                changed = true;
            }
            else if (!Instance.ViewTypesPAL.ContainsKey(docId))
            {
                Instance.ViewTypesPAL.Add(docId, hash);
                changed = true;
            }
            else if (Instance.ViewTypesPAL[docId] == hash)
            {
                changed = false;
            }
            else
            {
                Instance.ViewTypesPAL[docId] = hash;
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// Copies the phase, design option, view, filter, group, family, instance, room, space,
        /// material and level counts from the summary onto the recorded session; a session id that
        /// is not recorded leaves everything as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateDocSessionCounts(Guid docSessionId, LogSummaryObj summary)
        {
            if (Instance.DocSessionRecords.ContainsKey(docSessionId))
            {
                Instance.DocSessionRecords[docSessionId].PhaseCt = summary.PhaseCt;
                Instance.DocSessionRecords[docSessionId].DesOptCt = summary.DesOptCt;
                Instance.DocSessionRecords[docSessionId].ViewCt = summary.ViewCt;
                Instance.DocSessionRecords[docSessionId].ViewFilterCt = summary.ViewFilterCt;
                Instance.DocSessionRecords[docSessionId].GroupCt = summary.GroupCt;
                Instance.DocSessionRecords[docSessionId].FamilyCt = summary.FamilyCt;
                Instance.DocSessionRecords[docSessionId].InstanceCt = summary.InstanceCt;
                Instance.DocSessionRecords[docSessionId].UnplacedFamilyCt = summary.UnplacedFamilyCt;
                Instance.DocSessionRecords[docSessionId].InPlaceCt = summary.InPlaceCt;
                Instance.DocSessionRecords[docSessionId].UnPlacedRoomCt = summary.UnPlacedRoomCt;
                Instance.DocSessionRecords[docSessionId].UnenclosedRoomCt = summary.UnenclosedRoomCt;
                Instance.DocSessionRecords[docSessionId].PlacedRoomCt = summary.PlacedRoomCt;
                Instance.DocSessionRecords[docSessionId].UnPlacedSpaceCt = summary.UnPlacedSpaceCt;
                Instance.DocSessionRecords[docSessionId].UnenclosedSpaceCt = summary.UnenclosedSpaceCt;
                Instance.DocSessionRecords[docSessionId].PlacedSpaceCt = summary.PlacedSpaceCt;
                Instance.DocSessionRecords[docSessionId].MaterialCt = summary.MaterialCt;
                Instance.DocSessionRecords[docSessionId].LevelCt = summary.LevelCt;
            }
        }

        #endregion Nothing new

    }
}
