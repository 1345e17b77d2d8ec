/*
 * Tests the logging and e-mail helpers. It covers a real-time logger that writes tab-separated
 * lines to a file, saving an event log as an xlsx workbook, address checks, sending through the
 * local SMTP server, and the report window's list and counts.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using TELBEZO.Util.EmailTools;
using TELBEZO.Util.LoggingTools;
using Xunit;

namespace Program.Tests.AdSync
{
    [Collection("Process environment")] // The report test makes a WinForms window.
    public class UtilToolsTests
    {
        [Fact]
        public void A_real_time_logger_writes_each_event_to_its_file_as_it_comes()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Logs", "sync.log");
            // Writes each event to the file as it is added. With
            // RealTimeLoggingKeepsDataInEventLoggingDS false, nothing is kept in the DataSet.
            var logger = new EventLoggingDSFunctions("AD sync", writeImmediatelyToFiles: true, createTextLogFile: false, createEventLogFile: false)
            {
                RealTimeLoggingFile = file,
                RealTimeLoggingKeepsDataInEventLoggingDS = false
            };
            // Starts the file with a header line. The Logs folder does not exist yet, so the
            // restart has to create it.
            logger.RestartRealtimeLogFile();
            logger.AddEvent(SeverityLevel.Warning, "Two\nlines", "details");
            logger.AddEvent((SeverityLevel?)null, "No severity", null);

            string[] lines = File.ReadAllLines(file);
            Assert.Equal("DateTime\tSeverity\tDescription\tDetails", lines[0]);
            // A newline inside a description becomes a space, so each event stays on one line. A
            // null severity and null details leave their fields empty.
            Assert.EndsWith("\tWarning\tTwo lines\tdetails", lines[1]);
            Assert.EndsWith("\t\tNo severity\t", lines[2]);
            // Kept in the file only.
            Assert.Empty(logger.EventLoggingDS.Event.Rows);

            // Restarting empties the file; a logger that keeps its data has the events in its DataSet too.
            logger.RestartRealtimeLogFile();
            logger.RealTimeLoggingKeepsDataInEventLoggingDS = true;
            logger.AddEvent(SeverityLevel.Error, "Failed");
            // After the second restart the file holds the header and the one new event.
            Assert.Equal(2, File.ReadAllLines(file).Length);
            Assert.Equal(1, logger.EventLoggingDS.GetEventCount(SeverityLevel.Error));
            Assert.Equal(0, logger.EventLoggingDS.GetEventCount(SeverityLevel.Warning));
        }

        [Fact]
        public void An_event_log_is_saved_as_an_xlsx_workbook()
        {
            var logger = new EventLoggingDSFunctions();
            logger.AddEvent(SeverityLevel.Notice, "User <ann@acme.example> added", "AddOrUpdateADUser");
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "log.xlsx");

            logger.EventLoggingDS.SaveToExcelFile(file, false, null);

            // An xlsx file is a zip package, so the test opens it as one and reads the first
            // sheet's XML.
            using (ZipArchive zip = ZipFile.OpenRead(file))
            {
                Assert.Contains(zip.Entries, e => e.FullName == "xl/workbook.xml");
                string sheet = new StreamReader(zip.GetEntry("xl/worksheets/sheet1.xml").Open()).ReadToEnd();
                Assert.Contains("<t xml:space=\"preserve\">Severity</t>", sheet);
                // The description's angle brackets are escaped in the sheet XML.
                Assert.Contains("<t xml:space=\"preserve\">User &lt;ann@acme.example&gt; added</t>", sheet);
                // Cell D2 exists: the first event's details sit in the fourth column, below the
                // header row.
                Assert.Contains("r=\"D2\"", sheet);
            }

            // An existing file is replaced only when asked.
            Assert.Throws<IOException>(() => logger.EventLoggingDS.SaveToExcelFile(file, false, null));
            logger.EventLoggingDS.SaveToExcelFile(file, true, "Sync");
        }

        [Fact]
        public void E_mail_addresses_are_checked_and_messages_go_to_the_smtp_server()
        {
            var email = new EmailFunctions("TELBEZO Account.NET - ActiveDirectory");
            Assert.True(email.IsEmailAddressOfValidFormat("ann.lee@acme.example"));
            Assert.False(email.IsEmailAddressOfValidFormat("ann lee@acme.example"));
            // A space in the address, a domain without a dot and an empty string are all rejected.
            Assert.False(email.IsEmailAddressOfValidFormat("ann@acme"));
            Assert.False(email.IsEmailAddressOfValidFormat(""));

            using (var smtp = new SmtpStandIn())
            {
                new EmailFunctions(smtp.Server).SendEmail("admin@acme.example", "AD sync report", "3 events");
                Assert.Equal(new[] { "admin@acme.example" }, smtp.Recipients);
                Assert.Contains("Subject: AD sync report", smtp.Messages.Single());
            }

            // A recipient without an @ is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => email.SendEmail("nobody", "x", "y"));
        }

        [Fact]
        public void The_event_log_report_lists_the_events_and_their_counts()
        {
            var logger = new EventLoggingDSFunctions();
            logger.AddEvent(SeverityLevel.Error, "Group not found", "Sales");
            logger.AddEvent(SeverityLevel.Informational, "Sync done", null);
            using (var report = new frmEventLoggingDSReport("AD Synchronizer", logger.EventLoggingDS, "Synchronization", true))
            {
                Assert.Equal("AD Synchronizer", report.Text);
                // Each event is one list row; subitem 2 holds the description and subitem 3 the
                // details.
                Assert.Equal(2, report.EventList.Items.Count);
                Assert.Equal("Group not found", report.EventList.Items[0].SubItems[2].Text);
                Assert.Equal("Sales", report.EventList.Items[0].SubItems[3].Text);
                // The counts label sums the events and counts the errors among them.
                Assert.Contains("2 events: 1 errors", Dialogs.Field<System.Windows.Forms.Label>(report, "lblCounts").Text);
            }
        }
    }
}
