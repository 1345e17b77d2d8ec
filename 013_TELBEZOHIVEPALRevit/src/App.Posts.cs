/*
 * Builds log records for print jobs, session summaries, user mappings and model warnings, and
 * sends each to the API at Common.ApiUrl through PostingUtils.PostAsync, along with a document
 * session or organization id and a workshared flag. The posting methods are async void, so callers
 * start them without waiting; where a try block exists, exceptions are written to MyLogger instead
 * of reaching the caller. The warning path does the most work: warnings are collected, pushed into
 * WarningsViewModel and the session record, then posted in full on the first pass and only as the
 * divergent set on later passes. StartBackgroundServicesAsync sets up the print service and CSV
 * upload scheduling on a thread-pool thread.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TELBEZO.PAL.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace TELBEZO.HIVE.PAL.Revit
{
    public partial class App : IExternalApplication, INotifyPropertyChanged
    {

        private async void PostPrintLog(Guid docGuid, int jobId, string failed, int failCt, string printed, int printCt, DateTime jobStart, DateTime jobEnd, bool isWorkshared)
        {
            var log = new LogPrintObj();
            try
            {
                log.DocSessionId = docGuid;
                log.UserName = Common.GetUserName();
                log.JobId = jobId;
                log.Failed = failed;
                log.FailCt = failCt;
                log.Printed = printed;
                log.PrintCt = printCt;
                log.JobStart = jobStart;
                log.JobEnd = jobEnd;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the method returns before posting, so a
                // partly filled record is never sent.
                MyLogger.GetInstance().AddToLog(EncryptedStrings.Get(8126) + ex.Message, true, false);
                return;
            }

            await PostingUtils.PostAsync(log, EncryptedStrings.Get(8172), docGuid, isWorkshared, Common.ApiUrl);
        }

        private async void PostSessionSummary(LogSummaryObj log, bool isWorkshared, List<LogViewTypeObj> views)
        {
            try
            {
                await PostingUtils.PostAsync(log, EncryptedStrings.Get(8198), log.DocSessionId, isWorkshared, Common.ApiUrl);
                // The view list is posted only when HaveViewsChanged reports a difference for this
                // session, so an unchanged view set is not resent with every summary.
                if (HaveViewsChanged(views, log.DocSessionId))
                    await PostingUtils.PostAsync(views, EncryptedStrings.Get(8228), log.DocSessionId, isWorkshared, Common.ApiUrl);

            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog(EncryptedStrings.Get(8006) + ex.Message, true, false);
            }
        }

        private async void PostUserMap(Guid organizationId, Guid userId, string displayName)
        {
            // UserName is the lowercased Windows account name, so "ABC" is sent as "abc".
            var userMapObj = new UserMapObj
            {
                OrganizationId = organizationId,
                UserId = userId,
                DisplayName = displayName,
                UserName = Environment.UserName.ToLowerInvariant()
            };
            // The organization id stands where the other posts pass a document id, and the
            // workshared flag is fixed to true.
            await PostingUtils.PostAsync(userMapObj, EncryptedStrings.Get(8260), organizationId, true, Common.ApiUrl);
        }

        private async Task StartBackgroundServicesAsync()
        {
            await Task.Run(delegate
            {
                try
                {
                    // A failure here shows a message box, but execution continues, so
                    // scheduleCSVUpload still runs after a print service error.
                    ImplementPrintService();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(EncryptedStrings.Get(8732) + ex.Message, EncryptedStrings.Get(8706), System.Windows.MessageBoxButton.OK);
                }
                scheduleCSVUpload();
            });

            return;
        }

        private async void PostWarnings(Document doc, Guid docId, string centralFileName, bool isInitial, bool isWorkshared)
        {
            try
            {
                // warningCt comes from the collector's out parameter and is stored separately from
                // the list's length.
                List<LogWarningObj> warnings = WarningCollector.GetWarnings(doc, docId, centralFileName, out int warningCt);
                int typeCt = 0;
                if (warnings != null && warnings.Count > 0)
                {
                    // Counts distinct descriptions, e.g. three warnings described A, A and B give
                    // a type count of 2.
                    typeCt = warnings.Select((TELBEZO.PAL.Shared.LogWarningObj i) => i.Description).Distinct().Count();
                }

                // The view model is updated before the empty check so the display also shows
                // counts when there are no warnings.
                WarningsViewModel.Warnings = warnings;
                WarningsViewModel.WarningCt = warningCt.ToString();
                WarningsViewModel.WarningTypeCt = typeCt.ToString();
                // The session record is updated only when one already exists for this document.
                if (DocSessionRecords.ContainsKey(docId) == true)
                {
                    DocSessionRecords[docId].WarningCt = warningCt;
                }

                if (warnings.Count <= 0)
                {
                    return;
                }

                if (isInitial)
                {
                    // The baseline hash is stored once per document, and later initial passes keep
                    // the first one.
                    if (GetInitialWarningsHashes().ContainsKey(docId) == false) {
                        GetInitialWarningsHashes().Add(docId, HashUtils.ComputeWarningsHash(warnings));
                    }
                    CompareWarnings(docId, warnings, isInitial, out var _);
                    await PostingUtils.PostAsync(warnings, EncryptedStrings.Get(8284), docId, isWorkshared, Common.ApiUrl);
                    List<LogWarningSummaryObj> warningSummaries = new List<LogWarningSummaryObj>();
                    warningSummaries = GetWarningSummaries(warnings);
                    if (warningSummaries.Count > 0)
                    {
                        await PostingUtils.PostAsync(warningSummaries, EncryptedStrings.Get(8314), docId, isWorkshared, Common.ApiUrl);
                    }
                }
                else if(HaveWarningsChanged(warnings, docId))
                {
                    // Later passes reach here only when HaveWarningsChanged is true, and then only
                    // the divergent warnings and summaries built from them are posted.
                    CompareWarnings(docId, warnings, isInitial, out var divergentWarnings);
                    if (divergentWarnings.Count > 0)
                    {
                        await PostingUtils.PostAsync(divergentWarnings, EncryptedStrings.Get(8284), docId, isWorkshared, Common.ApiUrl);

                        List<LogWarningSummaryObj> warningSummaries = new List<LogWarningSummaryObj>();
                        warningSummaries = GetWarningSummaries(divergentWarnings);
                        if (warningSummaries.Count > 0)
                        {
                            await PostingUtils.PostAsync(warningSummaries, EncryptedStrings.Get(8314), docId, isWorkshared, Common.ApiUrl);
                        }
                    }
                }
                

            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog(EncryptedStrings.Get(8358) + ex.Message, true, false);
            }
        }

    }
}
