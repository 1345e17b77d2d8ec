/*
 * Builds EventLogViewModel with MakeViewModel and feeds it events through a logger's LogWriter:
 * either the program's shared session log via Logger and Log, or a private EventLoggingDSFunctions
 * handed in through LoggerWith. Each AddEvent on the writer appears as an EventLogItem in the view
 * model's _logItems, which SessionEventLog keeps in step. The view model's private methods are
 * called by name through Invoke. Exports go into a temporary folder per test that Dispose deletes.
 * The error display tests construct ErrorViewModel over a Fake application state, then look for
 * its effects in the session log and the program's log file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using ClosedXML.Excel;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Util.LoggingTools;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The session event log window (EventLogViewModel over the program logger's session log, LogWriter) and the
    /// error display (ErrorViewModel; MessageDialog's log folder). EventLogViewModel's constructor cannot run under
    /// Mono (it makes a WPF CollectionView), nor can its SaveLogToCsv and CopyLogToClipboard (WPF MessageBox and
    /// Clipboard): its view model is made here as its constructor makes it, less the collection view (which no method
    /// below uses), and the jobs run its own methods: the filter, ResetLog, and GenerateWorkbook and
    /// GetAsTabDelimitedString, which build what SaveLogToCsv saves and CopyLogToClipboard copies.
    /// </summary>
    // The session log is the program's one static log, which the other tests write to from their threads (no window
    // thread to hand the rows to here): these tests run alone.
    [Collection(nameof(EventLogViewModelTests))]
    [CollectionDefinition(nameof(EventLogViewModelTests), DisableParallelization = true)]
    public class EventLogViewModelTests : IDisposable
    {
        /// <summary>
        /// A new folder name per test instance; the "N" format gives the id without hyphens.
        /// </summary>
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "EventLogTests_" + Guid.NewGuid().ToString("N"));

        public EventLogViewModelTests()
        {
            Directory.CreateDirectory(_temp);
        }

        public void Dispose()
        {
            // Deleting recursively also removes the workbook an export test saved there.
            Directory.Delete(_temp, true);
        }

        #region Session event log

        [Fact]
        public void TheWindowShowsTheSessionsEventsFromTheProgramLogger()
        {
            // Sources unique to this run, so that rows other tests wrote to the shared session log
            // cannot match.
            var before = "before " + Guid.NewGuid();
            var after = "after " + Guid.NewGuid();
            var logger = new Logger();
            // Logged before the view model exists, so it must be picked up from the rows already
            // present.
            logger.LogWarning(before);

            var viewModel = MakeViewModel(logger);
            // Logged through the static Log after the view model is made, so it must arrive while
            // the view model follows the log.
            Log.Error(after);

            var items = Items(viewModel);
            var early = items.Single(i => i.Source == before);
            var late = items.Single(i => i.Source == after);
            Assert.Equal("WARNING", early.Type);
            Assert.Equal("ERROR", late.Type);
            Assert.Equal(Environment.MachineName, late.Computer);
            // DataTable.Select uses a filter expression over the EventLog table's MsgType and
            // Source columns, and exactly one row must match.
            Assert.Single(viewModel.EventLoggingDS.EventLog.Select("MsgType = 'ERROR' AND Source = '" + after + "'"));
        }

        [Fact]
        public void TheFiltersShowByTypeAndBySourceDetailsOrKeywords()
        {
            var writer = new EventLoggingDSFunctions();
            // The arguments are severity, source and details; a null details value is allowed.
            writer.AddEvent(SeverityLevel.Information, "Upload", "Library A");
            writer.AddEvent(SeverityLevel.Exception, "Download", "timed out");
            writer.AddEvent(SeverityLevel.Success, "Open", null);
            var viewModel = MakeViewModel(LoggerWith(writer));
            var items = Items(viewModel);
            Func<IEnumerable<string>> shown = () => items.Where(i => Filter(viewModel, i)).Select(i => i.Source).ToList();

            Assert.Equal(new[] { "Upload", "Download", "Open" }, shown());
            // An Exception severity is shown with type ERROR, which is why hiding errors below
            // also hides Download.
            Assert.Equal("ERROR", items[1].Type);

            viewModel.ShowErrorMessages = false;
            Assert.Equal(new[] { "Upload", "Open" }, shown());

            // "LIBRARY" matches the details "Library A", so details are compared without regard to
            // case.
            viewModel.LogItemFilterText = "LIBRARY";
            Assert.Equal(new[] { "Upload" }, shown());

            // The keywords hold the severity's own name.
            viewModel.LogItemFilterText = "success";
            Assert.Equal(new[] { "Open" }, shown());

            // A type outside the four follows the Info box.
            var other = new EventLogItem(null, "DEBUG", DateTime.Now, "x", "x", "", "", "", "");
            // A filter text of one space still lets the item through while Info messages are
            // shown.
            viewModel.LogItemFilterText = " ";
            Assert.True(Filter(viewModel, other));
            viewModel.ShowInfoMessages = false;
            Assert.False(Filter(viewModel, other));
        }

        [Fact]
        public void ResetLogEmptiesTheLogAndItsCountsAndTheSessionLogFollowsOn()
        {
            var writer = new EventLoggingDSFunctions();
            writer.AddEvent(SeverityLevel.Error, "failed", null);
            writer.AddEvent(SeverityLevel.Warning, "slow", null);
            var viewModel = MakeViewModel(LoggerWith(writer));
            Assert.Equal(2, Items(viewModel).Count);
            var changed = new List<string>();
            viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // ResetLog is private, so it is called through reflection.
            Invoke(viewModel, "ResetLog");

            // One notification with an empty property name, which by the INotifyPropertyChanged
            // convention means every property has changed.
            Assert.Equal(new[] { "" }, changed);

            Assert.Empty(Items(viewModel));
            Assert.Equal(0, viewModel.EventLoggingDS.EventLog.Rows.Count);
            // The reset also empties the writer's own Event table, and not only the view model's
            // copy.
            Assert.Equal(0, writer.EventLoggingDS.Event.Rows.Count);
            Assert.Equal(0, viewModel.ErrorMessageCount);
            Assert.Equal(0, viewModel.WarningMessageCount);

            // Events written after the reset still reach the items.
            writer.AddEvent(SeverityLevel.Information, "next", null);
            Assert.Equal("next", Items(viewModel).Single().Source);
        }

        [Fact]
        public void ExportWritesTheLogAsAWorkbookOfOneSheet()
        {
            var writer = new EventLoggingDSFunctions();
            writer.AddEvent(SeverityLevel.Error, "Download", "timed out");
            var viewModel = MakeViewModel(LoggerWith(writer));
            var file = Path.Combine(_temp, "Export.xlsx");

            // The workbook is saved and then read back with ClosedXML, so the checks look at the
            // written file rather than at the object in memory.
            var workbook = (SpreadsheetGear.IWorkbook)Invoke(viewModel, "GenerateWorkbook");
            workbook.SaveAs(file, SpreadsheetGear.FileFormat.OpenXMLWorkbook);

            using (var saved = new XLWorkbook(file))
            {
                var sheet = saved.Worksheet(1);
                Assert.Equal("Session Log", sheet.Name);
                // Eight columns are written, and the eighth has no heading.
                Assert.Equal(new[] { "MsgType", "Time", "Source", "Details", "Keywords", "User", "Computer", "" },
                    Enumerable.Range(1, 8).Select(c => sheet.Cell(1, c).GetString()));
                Assert.Equal("ERROR", sheet.Cell(2, 1).GetString());
                Assert.Equal("Download", sheet.Cell(2, 3).GetString());
                Assert.Equal("timed out", sheet.Cell(2, 4).GetString());
                // The Keywords column holds the severity name in its own casing, "Error", while
                // MsgType holds "ERROR".
                Assert.Equal("Error", sheet.Cell(2, 5).GetString());
                // The Exported column has no heading but its values are written, after the others.
                Assert.Equal("0", sheet.Cell(2, 8).GetString());
            }
        }

        [Fact]
        public void CopyTakesTheFirstFiveColumnsTabSeparatedOneLineAnEvent()
        {
            var writer = new EventLoggingDSFunctions();
            writer.AddEvent(SeverityLevel.Warning, "Search", "slow");
            writer.AddEvent(SeverityLevel.Success, "Open", null);
            var viewModel = MakeViewModel(LoggerWith(writer));

            var text = (string)Invoke(viewModel, "GetAsTabDelimitedString");

            // Splits on carriage returns only and drops empty pieces, so a trailing line end adds
            // no line.
            var lines = text.Split(new[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
            // One heading line plus one line for each of the two events.
            Assert.Equal(3, lines.Length);
            // Only the first five columns are copied; User, Computer and Exported are left out.
            Assert.Equal("MsgType\tTime\tSource\tDetails\tKeywords", lines[0]);
            Assert.StartsWith("WARNING\t", lines[1]);
            Assert.EndsWith("\tSearch\tslow\tWarning", lines[1]);
            // A null details value leaves two tabs next to each other.
            Assert.EndsWith("\tOpen\t\tSuccess", lines[2]);
        }

        #endregion

        #region Error display

        [Fact]
        public void ShowingAnErrorLogsItsMessageToTheSessionLog()
        {
            var message = "boom " + Guid.NewGuid();

            // Constructing the view model is enough; the message is logged without calling
            // anything else.
            new ErrorViewModel(Fake<IApplicationState>.Create(c => null), message);

            // The view model writes through its own logger, and the row is found through a second
            // new Logger, so the test relies on both sharing the same session log.
            var events = new Logger().LogWriter.EventLoggingDS.Event;
            // The rows are enumerated under a lock on the writer taken from another new Logger.
            lock (new Logger().LogWriter)
            {
                Assert.Contains(events.Rows.Cast<System.Data.DataRow>(), r => (string)r["Description"] == "Error Message " + message && (string)r["Severity"] == "Information");
            }
        }

        [Fact]
        public void ReportErrorReadsTheSignedInUserAndFailsWithoutOne()
        {
            var asked = new List<string>();
            var user = new ActiveUser(Guid.NewGuid(), "jane@example.com", "Jane Doe", false, false, null, null, null);
            var signedIn = new ErrorViewModel(Fake<IApplicationState>.Create(c => { asked.Add(c.MethodName); return user; }), "boom");

            // One execution reads ActiveUser twice.
            signedIn.ReportErrorCommand.Execute(null);
            Assert.Equal(new[] { "get_ActiveUser", "get_ActiveUser" }, asked);

            var signedOut = new ErrorViewModel(Fake<IApplicationState>.Create(c => null), "boom");
            // With ActiveUser returning null, running the command throws NullReferenceException.
            Assert.Throws<NullReferenceException>(() => signedOut.ReportErrorCommand.Execute(null));
        }

        [Fact]
        public void TheMessageDialogsLogFolderHoldsTheFileTheProgramLogsTo()
        {
            var line = "logged " + Guid.NewGuid();
            new Logger().LogInformation(line);

            // The folder is exactly the one that holds LogFilePath.
            Assert.Equal(LoggingTools.LogFileDirectoryPath, Path.GetDirectoryName(LoggingTools.LogFilePath));
            // Single fails unless the folder lists the log file exactly once.
            var file = Directory.GetFiles(LoggingTools.LogFileDirectoryPath).Single(f => f == LoggingTools.LogFilePath);
            // FileShare.ReadWrite lets the file be opened while the logger still holds it open for
            // writing.
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                Assert.Contains(line, reader.ReadToEnd());
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The view model as its constructor makes it, without the WPF collection view: its list of items, its session
        /// log on the logger's LogWriter, and every type of message shown.
        /// </summary>
        private static EventLogViewModel MakeViewModel(ILogger logger)
        {
            // Without the constructor, the collection view field stays null; no method used by
            // these tests reads it.
            var viewModel = (EventLogViewModel)FormatterServices.GetUninitializedObject(typeof(EventLogViewModel));
            var items = new ObservableRangeCollection<EventLogItem>();
            // The logger is set before SessionEventLog is made over its LogWriter; rows already in
            // that writer show up among the items, as the first test shows.
            viewModel.Logger = logger;
            SetField(viewModel, "_logItems", items);
            SetField(viewModel, "_eventLoggingDS", new SessionEventLog(items) { Logger = logger.LogWriter });
            // An empty filter text with every type shown means FilterLogItem keeps everything
            // until a test changes one of them.
            viewModel.LogItemFilterText = "";
            viewModel.ShowInfoMessages = true;
            viewModel.ShowErrorMessages = true;
            viewModel.ShowWarningMessages = true;
            viewModel.ShowSuccessMessages = true;
            return viewModel;
        }

        /// <summary>
        /// Only LogWriter is answered; every other member of the logger returns null or a default.
        /// </summary>
        private static ILogger LoggerWith(EventLoggingDSFunctions writer) =>
            Fake<ILogger>.Create(c => c.MethodName == "get_LogWriter" ? writer : null);

        private static IList<EventLogItem> Items(EventLogViewModel viewModel) =>
            (IList<EventLogItem>)typeof(EventLogViewModel).GetField("_logItems", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewModel);

        /// <summary>
        /// FilterLogItem's bool return comes back boxed from Invoke and is unboxed here.
        /// </summary>
        private static bool Filter(EventLogViewModel viewModel, EventLogItem item) => (bool)Invoke(viewModel, "FilterLogItem", item);

        /// <summary>
        /// The method is looked up on EventLogViewModel among private instance methods; the args
        /// must match its parameters.
        /// </summary>
        private static object Invoke(EventLogViewModel viewModel, string method, params object[] args) =>
            typeof(EventLogViewModel).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewModel, args);

        private static void SetField(object target, string name, object value) =>
            typeof(EventLogViewModel).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        #endregion
    }
}
