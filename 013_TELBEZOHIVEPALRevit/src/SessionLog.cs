using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using TELBEZO.PAL.Shared;

namespace TELBEZO.HIVE.PAL.Revit
{
    /// <summary>
    /// The add-in's sessions in the session log that the crash monitor writes too (%ProgramData%\TELBEZO\session.log):
    /// a line a start or close, "date | START|CLOSE | Revit version | session guid | start".
    /// </summary>
    internal static class SessionLog
    {
        internal static void StartSession(DateTimeOffset startTime, bool notifyCloud) => Write(startTime, "START", Common.LocalGuid, string.Empty);

        internal static void CloseSession(Guid sessionGuid, DateTime startTime, bool notifyCloud) => Write(DateTimeOffset.Now, "CLOSE", sessionGuid, startTime.ToString("yyyy-MM-dd HH:mm"));

        internal static void CloseANSIFileSession(DateTimeOffset startTime, bool notifyCloud) => Write(DateTimeOffset.Now, "CLOSE", Common.LocalGuid, startTime.ToString("yyyy-MM-dd HH:mm"));

        private static void Write(DateTimeOffset time, string action, Guid sessionGuid, string start)
        {
            try
            {
                string folder = Environment.ExpandEnvironmentVariables("%ProgramData%\\TELBEZO");
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "session.log"), $"{time:yyyy-MM-dd HH:mm} | {action} | Revit {Common.RevitVersion} | {sessionGuid} | {start}" + Environment.NewLine);
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Session log: " + ex.Message, true, true);
            }
        }
    }

    /// <summary>
    /// Reports a document's session record to the add-in's log when the document opens, syncs and closes.
    /// </summary>
    internal static class ReportLog
    {
        internal static void ReportDocSession(LogDocSessionExpandedObj session, string centralFileName, bool isClosing, bool isWorkshared)
        {
            MyLogger.GetInstance().AddToLog((isClosing ? "Closing " : "Session of ") + centralFileName + ": " + JsonConvert.SerializeObject(session), false, true);
        }
    }

    /// <summary>
    /// The warnings of a document, as the Revit data service reads them.
    /// </summary>
    internal static class WarningCollector
    {
        internal static List<LogWarningObj> GetWarnings(Document doc, Guid docId, string centralFileName, out int warningCt) =>
            new RevitDataService().GetWarnings(doc, docId, centralFileName, out warningCt);
    }

    /// <summary>
    /// The warnings that the model-info pane shows: the last list read and its counts.
    /// </summary>
    internal static class WarningsViewModel
    {
        internal static List<LogWarningObj> Warnings { get; set; }

        internal static string WarningCt { get; set; }

        internal static string WarningTypeCt { get; set; }
    }

    /// <summary>
    /// The handler of the model-info pane's requests to Revit (the pane is not part of this add-in's sources).
    /// </summary>
    internal class RequestHandler
    {
    }

    /// <summary>
    /// Revit's main window, as the owner of the pane (the pane is not part of this add-in's sources).
    /// </summary>
    internal class RevitWindowHandle
    {
    }
}
