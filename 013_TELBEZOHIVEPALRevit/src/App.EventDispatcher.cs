/*
 * Turns document and view activity into posted log records for non-family, workshared documents.
 * DispatchDocumentEvent branches on a numeric action code and shares state across calls through
 * DocIds (central file name to session Guid), DocSessionRecords, the save, sync and view counters
 * (keyed by session Guid), and viewStartTimes (keyed by session Guid text plus view name). Code 0
 * registers a session that later codes for the same central file look up, and code 1 removes it.
 * When no sessions remain, code 1 clears the posted session data. Failures in the dispatcher and
 * in the send helpers are written to MyLogger and not rethrown.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using TELBEZO.PAL.Shared;
using TELBEZO.Util.CommonDialogs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace TELBEZO.HIVE.PAL.Revit
{
	public partial class App : IExternalApplication, INotifyPropertyChanged
	{
		private async void DispatchDocumentEvent(Autodesk.Revit.DB.Document doc, string viewName, int action, long viewId)
		{
			// Family documents and non-workshared documents return before any state is touched;
			// the out flag from GetCentralFileName is the workshared test.
			if (doc.IsFamilyDocument)
			{
				return;
			}
			dataService.GetCentralFileName(doc, out isDocWorkshared);
			if (!isDocWorkshared)
			{
				return;
			}
			try
			{
				// With no view name supplied, the active view's name is used, keeping only its
				// last 255 characters: a 300-character name gives Substring(45, 255), while
				// exactly 255 stays unchanged.
				if (string.IsNullOrWhiteSpace(viewName))
				{
					string activeViewName = Common.TheUIApplication.ActiveUIDocument.ActiveView.Name;
					int nameLength = activeViewName.Length;
					if (nameLength >= 255)
					{
						activeViewName = activeViewName.Substring(nameLength - 255, 255);
					}
					viewName = activeViewName;
				}
				int openViewCount = dataService.GetOpenViewCount(Common.TheUIApplication.ActiveUIDocument);
				if (doc == null)
				{
					doc = Common.TheUIApplication.ActiveUIDocument.Document;
				}
				string centralFileName = dataService.GetCentralFileName(doc, out isDocWorkshared);
				// With no registered sessions yet, the session journal is logged first, so this
				// happens on the first event of a run and again after every session has closed.
				if (DocIds.Count == 0)
				{
					PostingUtils.LogSessionJournal(dataService.GetJournalFile(doc));
				}
				// An empty central file name skips every action, though the journal step above may
				// already have run.
				if (centralFileName != "")
				{
					Guid docSessionId = GetDocSessionGuid(centralFileName);
					List<LogViewTypeObj> viewTypes = new List<LogViewTypeObj>();
					DateTime actionDate = DateTime.Now;
					switch (action)
					{
					case 0:
						// When a session Guid is already known for this central file, its entry is
						// dropped before a new session record is written and registered under the
						// same name.
						if (docSessionId != Guid.Empty)
						{
							RemoveDocId(centralFileName);
						}
						// docOpeningTime supplies the seconds-since-opening value for the session
						// record and the open event, and is reset to MinValue at the end of this
						// case so the next open starts a fresh measurement.
						if (docOpeningTime == DateTime.MinValue)
						{
							docOpeningTime = DateTime.Now;
						}
						LogDocSessionExpandedObj sessionRecord = await WriteDocSessionLogAsync(doc, centralFileName, actionDate, isDocWorkshared);
						docSessionId = sessionRecord.Id;
						DocIds.Add(centralFileName, docSessionId);
						DocSessionRecords.Add(docSessionId, sessionRecord);
						// The view timer key is the session Guid text followed by the view name,
						// the same form codes 6 and 7 build; an existing key has its start time
						// overwritten rather than added twice.
						string sessionKey = docSessionId.ToString() + viewName;
						if (viewStartTimes.Count > 0)
						{
							if (viewStartTimes.Count > 0 && viewStartTimes.ContainsKey(sessionKey))
							{
								viewStartTimes[sessionKey] = DateTime.Now;
							}
							else
							{
								viewStartTimes.Add(sessionKey, DateTime.Now);
							}
						}
						else
						{
							viewStartTimes.Add(sessionKey, DateTime.Now);
						}
						LogEventObj openEvent = BuildEventLog(doc, centralFileName, docSessionId, 0, 0, viewName, null, openViewCount, 0, GetSecondsSince(docOpeningTime), actionDate, isDocWorkshared);
						SendEventLog(openEvent, isDocWorkshared);
						LogMachineObj machineLog = BuildMachineLog(docSessionId, centralFileName, isDocWorkshared);
						SendMachineLog(machineLog, isDocWorkshared);
						// Blocks the calling thread for half a second before the add-in log is
						// gathered.
						Thread.Sleep(500);
						AddInLog.GetAddinLog(doc, dataService, docSessionId, centralFileName, actionDate, isDocWorkshared);
						viewTypes = new List<LogViewTypeObj>();
						LogSummaryObj openSummary = BuildSummaryLog(doc, centralFileName, docSessionId, 0, actionDate, isDocWorkshared, out viewTypes);
						PostSessionSummary(openSummary, isDocWorkshared, viewTypes);
						LinkLog.SendLinks(doc, centralFileName, docSessionId, isDocWorkshared, dataService);
						// The record was added just above, so this check passes whenever execution
						// reaches it, and Warnings is cleared before the open-time warnings are
						// posted with the true flag.
						if (DocSessionRecords.Count > 0 && DocSessionRecords.ContainsKey(docSessionId))
						{
							Warnings.Clear();
						}
						PostWarnings(doc, docSessionId, centralFileName, true, isDocWorkshared);
						if (DocSessionRecords.Count > 0 && DocSessionRecords.ContainsKey(docSessionId))
						{
							ReportLog.ReportDocSession(DocSessionRecords[docSessionId], centralFileName, false, isDocWorkshared);
						}
						docOpeningTime = DateTime.MinValue;
						break;
					case 1:
						{
							// The session report is sent with the true flag here, and the Guid is
							// then removed from DocIds.
							if (DocSessionRecords.Count > 0 && DocSessionRecords.ContainsKey(docSessionId))
							{
								ReportLog.ReportDocSession(DocSessionRecords[docSessionId], centralFileName, true, isDocWorkshared);
							}
							LogEventObj closeEvent = BuildEventLog(doc, centralFileName, docSessionId, 0, 1, viewName, null, openViewCount, 0, 0.0, actionDate, isDocWorkshared);
							SendEventLog(closeEvent, isDocWorkshared);
							RemoveDocId(centralFileName);
							if (DocIds.Count == 0)
							{
								PostingUtils.ClearSessionData(doc, centralFileName, Common.PostingURL);
							}
							break;
						}
					case 2:
						{
							int startCount = 0;
							// The save counter is updated before its EventId is read, so the start
							// event carries the current count; code 3 reads the same entry and
							// adds the seconds elapsed since its stored Time.
							UpdateEventCounter(docSessionId);
							if (saveEventCounters.Count > 0 && saveEventCounters.ContainsKey(docSessionId))
							{
								startCount = saveEventCounters[docSessionId].EventId;
							}
							LogEventObj startEvent = BuildEventLog(doc, centralFileName, docSessionId, startCount, 2, viewName, null, openViewCount, 0, 0.0, actionDate, isDocWorkshared);
							SendEventLog(startEvent, isDocWorkshared);
							break;
						}
					case 3:
						{
							int finishCount = 0;
							double finishDuration = 0.0;
							if (saveEventCounters.Count > 0 && saveEventCounters.ContainsKey(docSessionId))
							{
								finishDuration = GetSecondsSince(saveEventCounters[docSessionId].Time);
								finishCount = saveEventCounters[docSessionId].EventId;
							}
							LogEventObj finishEvent = BuildEventLog(doc, centralFileName, docSessionId, finishCount, 3, viewName, null, openViewCount, 0, finishDuration, actionDate, isDocWorkshared);
							SendEventLog(finishEvent, isDocWorkshared);
							break;
						}
					case 4:
						{
							// The sync counter is incremented here and later read by code 5; a
							// missing entry leaves the count at 0.
							IncrementEventCounter(docSessionId);
							int beginCount = 0;
							if (syncEventCounters.Count > 0 && syncEventCounters.ContainsKey(docSessionId))
							{
								beginCount = syncEventCounters[docSessionId].EventId;
							}
							LogEventObj beginEvent = BuildEventLog(doc, centralFileName, docSessionId, beginCount, 4, viewName, null, openViewCount, 0, 0.0, actionDate, isDocWorkshared);
							SendEventLog(beginEvent, isDocWorkshared);
							break;
						}
					case 5:
						{
							// Duration and count stay 0 when no sync counter exists for the
							// session, and those zeros then flow into the summary and both Stc
							// updates.
							double endDuration = 0.0;
							int endCount = 0;
							if (syncEventCounters.Count > 0 && syncEventCounters.ContainsKey(docSessionId))
							{
								endCount = syncEventCounters[docSessionId].EventId;
								endDuration = GetSecondsSince(syncEventCounters[docSessionId].Time);
							}
							LogEventObj endEvent = BuildEventLog(doc, centralFileName, docSessionId, endCount, 5, viewName, null, openViewCount, 0, endDuration, actionDate, isDocWorkshared);
							SendEventLog(endEvent, isDocWorkshared);
							viewTypes = new List<LogViewTypeObj>();
							LogSummaryObj endSummary = BuildSummaryLog(doc, centralFileName, docSessionId, endCount, actionDate, isDocWorkshared, out viewTypes);
							PostSessionSummary(endSummary, isDocWorkshared, viewTypes);
							UpdateSessionStc(docSessionId, actionDate, endDuration);
							UpdateLastStc(docSessionId, actionDate, endDuration);
							PostWarnings(doc, docSessionId, centralFileName, false, isDocWorkshared);
							// The sync counter is removed only after the summary, Stc updates and
							// warnings have used its values.
							if (syncEventCounters.Count > 0 && syncEventCounters.ContainsKey(docSessionId))
							{
								RemoveSyncEventCounter(docSessionId);
							}
							if (DocSessionRecords.Count > 0 && DocSessionRecords.ContainsKey(docSessionId))
							{
								ReportLog.ReportDocSession(DocSessionRecords[docSessionId], centralFileName, false, isDocWorkshared);
							}
							LinkLog.SendLinks(doc, centralFileName, docSessionId, isDocWorkshared, dataService);
							break;
						}
					case 6:
						{
							UpdateSecondaryEventCounter(docSessionId);
							string viewKey = docSessionId.ToString() + viewName;
							// A view event is sent only if a start time was recorded for this
							// session and view; the action count is reset either way. The EventId
							// is read from viewEventCounters by direct index after
							// UpdateSecondaryEventCounter.
							if (viewStartTimes.Count > 0 && viewStartTimes.ContainsKey(viewKey))
							{
								DateTime viewStart = viewStartTimes[viewKey];
								double viewDuration = GetSecondsSince(viewStart);
								int viewCount = GetActionCount(docSessionId, viewName);
								LogEventObj viewEvent = BuildEventLog(doc, centralFileName, docSessionId, viewEventCounters[docSessionId].EventId, 6, viewName, viewId, openViewCount, viewCount, viewDuration, actionDate, isDocWorkshared);
								SendEventLog(viewEvent, isDocWorkshared);
							}
							ResetActionCount(docSessionId, viewName);
							break;
						}
					case 7:
						{
							string activeViewKey = docSessionId.ToString() + viewName;
							// Records or overwrites the start time that code 6 later measures
							// against.
							if (viewStartTimes.Count > 0 && viewStartTimes.ContainsKey(activeViewKey))
							{
								viewStartTimes[activeViewKey] = DateTime.Now;
							}
							else
							{
								viewStartTimes.Add(activeViewKey, DateTime.Now);
							}
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MyLogger.GetInstance().AddToLog(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(7866) + ex.Message, true, false);
			}
		}

		private async Task<LogDocSessionExpandedObj> WriteDocSessionLogAsync(Autodesk.Revit.DB.Document doc, string centralFileName, DateTime actionDate, bool isWorkshared)
		{
			// If DocumentLog.Write throws, this default record is returned instead, and the caller
			// registers its Id as the session Guid.
			LogDocSessionExpandedObj emptyRecord = new LogDocSessionExpandedObj();
			try
			{
				return await DocumentLog.Write(dataService, doc, centralFileName, GetSecondsSince(docOpeningTime), actionDate, isWorkshared);
			}
			catch (Exception ex)
			{
				MyLogger.GetInstance().AddToLog(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(7926) + ex.Message, true, false);
				return emptyRecord;
			}
		}

		private async void SendEventLog(LogEventObj log, bool isWorkshared)
		{
			try
			{
				// The PostAsync result is discarded; only exceptions matter here, and they are
				// logged with the message text.
				_ = await PostingUtils.PostAsync(log, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(7980), log.DocSessionId, isWorkshared, Common.PostingURL);
			}
			catch (Exception ex)
			{
				MyLogger.GetInstance().AddToLog(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(8006) + ex.Message, true, false);
			}
		}

		private async void SendMachineLog(LogMachineObj log, bool isWorkshared)
		{
			try
			{
				// Same posting path as SendEventLog but with its own route string, taking the
				// session id from the machine log object.
				_ = await PostingUtils.PostAsync(log, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(8046), log.DocSessionId, isWorkshared, Common.PostingURL);
			}
			catch (Exception ex)
			{
				MyLogger.GetInstance().AddToLog(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(8076) + ex.Message, true, false);
			}
		}
	}
}
