/*
 * Runs the self-update and the support ticket end to end against local test servers, with an
 * account signed in once per test instance. The constructor takes the root address from the test
 * server, points the CMS client and the authentication at it, signs in and creates a private temp
 * folder, and Dispose removes all of these. Updater joins a faked application state to the real
 * client. Submit points the support centre setting at the same server for a single call and then
 * restores it. Each test checks the requests the servers received and the files left on disk.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Util.LoggingTools.Log;
using Program.Tests.Account;
using Xunit;
using Settings = TELBEZO.Hive.Cms.Properties.Settings;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The self-update (AppUpdater on its AppClient) and the support ticket (SupportBuilder's bundle,
    /// SupportClient's POST) run through the program's code against HTTP servers on 127.0.0.1: the CMS server at
    /// "/cms", the installer's download host, and the support centre (SUPPORT_CENTER_ADDRESS). The installed
    /// version is the settings' default, 21.0.0.
    /// </summary>
    public class UpdateSupportTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for every test, so each test has its own
        /// server, sign-in and temp folder, and nothing one test sets on the server reaches
        /// another.
        /// </summary>
        private readonly TestServer _server = new TestServer();
        private readonly string _root;
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "CmsUpdateSupport_" + Guid.NewGuid().ToString("N"));
        private readonly HiveCmsHttpClient _http;
        private readonly AuthenticationTools _auth;

        public UpdateSupportTests()
        {
            // The base address ends in "api", and cutting those three letters leaves the root with
            // its trailing slash. A base ending in "/api" therefore becomes one ending in "/", and
            // appending "cms" gives the "/cms" prefix that every CMS request below carries.
            _root = _server.BaseUri.Substring(0, _server.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(_root + "cms");
            _auth = new AuthenticationTools(_root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            // A constructor cannot await, so sign-in is waited on synchronously. UserQuery and
            // SupportClient later read the signed-in user that this call leaves behind.
            _auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            Directory.CreateDirectory(_temp);
        }

        public void Dispose()
        {
            // The client is disposed before the server it talks to.
            _http.Dispose();
            _server.Dispose();
            // Deleting the temp folder is best effort. An IOException, such as one from a file
            // still held open, is ignored, so cleanup never fails a test that passed.
            try { Directory.Delete(_temp, true); } catch (IOException) { }
        }

        // ---- Self-update ----

        private string Installer => Path.Combine(_temp, "installers", Constants.INSTALL_FILE_NAME + ".msi");

        /// <summary>
        /// The updater as the program joins it: the signed-in user's temp folder, the CMS server's address, the AppClient.
        /// </summary>
        private AppUpdater Updater() => new AppUpdater(Fake<IApplicationState>.Create(call =>
            call.MethodName == "get_CurrentUser" ? (object)new ActiveUser(Guid.NewGuid(), "a@b.example", "A", false, false, null, null, null) { TempFolder = _temp }
            : call.MethodName == "get_CloudToolRootPath" || call.MethodName == "get_ToolRootPath" ? _root + "cms" : null), new AppClient(_http, _auth));

        /// <summary>
        /// Start-up's sequence (Bootloader): check, version check, prepare, install. The installer is run from the
        /// download's completion event, posted to the caller's context (the UI dispatcher in the program, a recording
        /// context here). Mono cannot start an .msi, so the run fails there and the update's task never completes.
        /// </summary>
        [Fact]
        public async Task Update_job_finds_a_mandatory_version_downloads_the_installer_and_runs_it()
        {
            // A second server acts as the download host, so the installer request can be checked
            // apart from the CMS requests.
            using (var host = new TestServer())
            {
                var updater = Updater();
                // With 22.1.0 as the answer and 21.0.0 installed, a network update is found and
                // VersionCheck reports it as Mandatory.
                _server.Reply("\"22.1.0\"");
                Assert.True(updater.CheckNetworkUpdates());
                Assert.Equal(new Version(22, 1, 0), updater.UpdateVersionNumber);
                Assert.Equal(UpdateType.Mandatory, updater.VersionCheck());
                // A stale installer is placed at the download path so that the assertion after
                // PrepareForUpdate(true) shows that call deleting it.
                Directory.CreateDirectory(Path.GetDirectoryName(Installer));
                File.WriteAllText(Installer, "old");
                updater.PrepareForUpdate(true);
                Assert.False(File.Exists(Installer));

                // The download address is the host's base with "/api" replaced by the installer's
                // path, returned as a JSON string.
                _server.Reply("\"" + host.BaseUri.Replace("/api", "/downloads/HiveCmsSetup.msi") + "\"");
                host.Reply("MSI-BYTES", 200, "application/octet-stream");
                // The recorder keeps every callback posted while the install runs. FirstError
                // waits up to 30 seconds for the first exception one of them throws.
                var dispatcher = new PostRecorder();
                dispatcher.Run(updater.InstallLatestVersion);
                var error = await dispatcher.FirstError(TimeSpan.FromSeconds(30));

                // Exactly three CMS requests arrive, in this order, so the install asks only for
                // the download address and does not check the version again.
                Assert.Equal(new[] { "/cms/product/app/version", "/cms/product/app/minimumsupportedversion", "/cms/product/app/downloaduri" },
                    _server.Requests.Select(r => r.PathAndQuery));
                Assert.Equal("GET /downloads/HiveCmsSetup.msi", host.Last.Method + " " + host.Last.PathAndQuery);
                // The host's bytes end up at the installer path.
                Assert.Equal("MSI-BYTES", File.ReadAllText(Installer));
                Assert.IsType<Win32Exception>(error);
            }
        }

        [Fact]
        public async Task Update_check_up_to_date_refused_no_address_failed_download()
        {
            // One updater is used throughout this test, except for the refused check. That check
            // uses a fresh updater so an earlier version number cannot hide the null.
            var updater = Updater();

            // Up to date: nothing to do, so start-up downloads nothing.
            _server.Reply("\"21.0.0\"");
            Assert.True(updater.CheckNetworkUpdates());
            // The remote version equals the installed 21.0.0, so VersionCheck gives None.
            Assert.Equal(UpdateType.None, updater.VersionCheck());

            // Still supported, with a newer version: optional.
            _server.Reply("\"20.5\"");
            // 21.0.0 is not below the minimum 20.5, so the version is still supported. The later
            // answer, 21.1, is above 21.0.0, so an update is available.
            Assert.True(await updater.IsSupportedVersionAsync());
            _server.Reply("\"21.1\"");
            Assert.True(await updater.IsUpdateAvailableAsync());

            // The server refuses: no network update, no version.
            var refused = Updater();
            // A 500 status makes CheckNetworkUpdates return false instead of throwing, and
            // UpdateVersionNumber stays null.
            _server.Reply("\"down\"", 500);
            Assert.False(refused.CheckNetworkUpdates());
            Assert.Null(refused.UpdateVersionNumber);

            // No download address: nothing is downloaded.
            _server.Reply("\"\"");
            // With an empty download address, UpdateAsync returns without downloading. Nothing in
            // this test created the installer, so its absence shows that no file was written.
            await updater.UpdateAsync();
            Assert.False(File.Exists(Installer));

            // The download fails: the update throws, and no installer is run.
            using (var host = new TestServer())
            {
                _server.Reply("\"" + host.BaseUri.Replace("/api", "/downloads/HiveCmsSetup.msi") + "\"");
                // The 404 makes the download throw a WebException out of Run, after the GET has
                // reached the host.
                host.Reply("\"gone\"", 404);
                var dispatcher = new PostRecorder();
                await Assert.ThrowsAsync<WebException>(() => dispatcher.Run(updater.UpdateAsync));
                Assert.Equal("GET /downloads/HiveCmsSetup.msi", host.Last.Method + " " + host.Last.PathAndQuery);
                // No callback fails within a second, so nothing tried to start an installer after
                // the failed download.
                Assert.Null(await dispatcher.FirstError(TimeSpan.FromSeconds(1)));
            }
        }

        // ---- Support ticket ----

        private async Task<Account.TestServer.Request> Submit(TELBEZO.Hive.Cms.Shared.Requests.SubmitSupportRequest request, DesignApplicationType? application)
        {
            // The fake answers every call with the given application, where null means no design
            // application. The Revit test shows the query changing with it.
            var manager = Fake<IDesignApplicationManager>.Create(call => application);
            // Settings.Default is shared by the whole process, so the address is changed only
            // around this one call and restored in finally, even if the submit throws. The
            // trailing "?" lets the query be appended directly.
            var old = Settings.Default.SUPPORT_CENTER_ADDRESS;
            Settings.Default["SUPPORT_CENTER_ADDRESS"] = _root + "submitfeedback.aspx?";
            try { await new SupportClient(_auth, manager).SubmitAsync(request); }
            finally { Settings.Default["SUPPORT_CENTER_ADDRESS"] = old; }
            // The same test server serves the support centre page, so the last request it saw is
            // the ticket.
            return _server.Last;
        }

        /// <summary>
        /// Name is the first name followed by a space, which URL encoding turns into "+". A first
        /// name of "A" would appear as "Name=A+".
        /// </summary>
        private string UserQuery => "&Email=" + WebUtility.UrlEncode(_auth.LoggedInUser.Email) + "&Name=" + WebUtility.UrlEncode(_auth.LoggedInUser.UserFirstName + " ");

        [Fact]
        public async Task Support_job_builds_the_bundle_and_posts_the_ticket_to_the_support_centre()
        {
            var logs = Directory.CreateDirectory(Path.Combine(_temp, "logs")).FullName;
            var log = Path.Combine(logs, "cms.log");
            File.WriteAllText(log, "started");
            // The fake logger gives the logs folder for LogFileDirectoryPath and answers every
            // other call with the one log file.
            var logger = Fake<ILogTools>.Create(call => call.MethodName == "get_LogFileDirectoryPath" ? (object)logs : new[] { new FileInfo(log) });
            // LogFilesFactory.LogFolderPath is static, so it points at the logs folder only while
            // Build runs and is restored in finally.
            var folder = LogFilesFactory.LogFolderPath;
            LogFilesFactory.LogFolderPath = logs;
            TELBEZO.Hive.Cms.Shared.Requests.SubmitSupportRequest request;
            try { request = SupportBuilder.Build("Crash on open", "HIVE CMS", "21.0.3.7", null, logger); }
            finally { LogFilesFactory.LogFolderPath = folder; }

            Assert.Equal(Constants.DefaultSupportEmail, request.Email);
            Assert.Equal(FeedbackType.Bug, request.FeedbackType);
            Assert.Equal("21.0.3.0", request.CustomProperties["ApplicationVersion"]);
            Assert.StartsWith("SUMMARY:\r\nApp Name: HIVE CMS\r\nApp Version: 21.0.3\r\n", request.FeedbackNotes);
            Assert.Contains("\r\nCPU: ", request.FeedbackNotes);
            // There are three attachments in this order: the archive, the one log the logger
            // listed, and the developer log. Each must exist on disk.
            Assert.Equal(new[] { "HiveLogFiles.7z", "cms.log", HiveConstants.DeveloperLogFileName }, request.AttachFileData.Select(f => f.FileName));
            Assert.All(request.AttachFileData, f => Assert.True(f.FileInfo.Exists, f.FileName));

            // The support form adds what the user typed.
            request.IssueType = FeedbackType.Issue;
            request.CallBackNumber = "555 0100";
            request.Description = "It closes";
            // The product key decides which product flag is 1. "cms" gives
            // ConstructionSpecifications=1 here, and "acad" gives CADToolkit=1 in the next test.
            _auth.Configuration.ProductKey = "cms";
            var sent = await Submit(request, null);

            Assert.Equal("POST", sent.Method);
            // Issue sets GeneralSupport and FunctionalityIssue to 1. With no design application,
            // the typed description is sent as Desc. Spaces are encoded as "+".
            Assert.Equal("/submitfeedback.aspx?ConstructionSpecifications=1&TELBEZODrafting=0&BIM360=0&CADToolkit=0&UniversalFileConverter=0"
                + "&GeneralSupport=1&FunctionalityIssue=1&FeatureRequest=0" + UserQuery + "&PhoneNumber=555+0100&Subject=Crash+on+open"
                + "&Desc=It+closes&Inputvalues=Submit&p=1", sent.PathAndQuery);
            // The whole ticket travels in the query string, and the POST body is empty.
            Assert.Equal("", sent.Body);
        }

        [Fact]
        public async Task Support_ticket_from_revit_refused_ticket_and_bug_report()
        {
            var request = new TELBEZO.Hive.Cms.Shared.Requests.SubmitSupportRequest
            {
                Subject = "Sync", IssueType = FeedbackType.Feedback, ProductState = "Open", ProductVersion = "2024", Description = "unsent",
            };
            _auth.Configuration.ProductKey = "acad";
            // The server answers with a 500, yet the submit completes and the assertions below are
            // reached, so the status is not checked.
            _server.Reply("\"refused\"", 500);

            // From Revit: product state and version instead of the description; the refusal is not read.
            var sent = await Submit(request, DesignApplicationType.Revit);
            // Feedback gives FeatureRequest=1, and the unset phone number gives an empty
            // PhoneNumber. The Revit form sends MasterFormat, ProductState and ProductVersion
            // instead of Desc, and ends with SubmitFeedback=Submit&p15=1.
            Assert.Equal("/submitfeedback.aspx?ConstructionSpecifications=0&TELBEZODrafting=0&BIM360=0&CADToolkit=1&UniversalFileConverter=0"
                + "&GeneralSupport=0&FunctionalityIssue=0&FeatureRequest=1" + UserQuery + "&PhoneNumber=&Subject=Sync"
                + "&MasterFormat=1&ProductState=Open&ProductVersion=2024&SubmitFeedback=Submit&p15=1", sent.PathAndQuery);

            // An empty file list makes the report carry no logs.
            var logger = Fake<ILogTools>.Create(call => call.MethodName == "get_LogFileDirectoryPath" ? (object)_temp : new FileInfo[0]);
            var report = SupportBuilder.BuildBugReport("Unhandled", "HIVE CMS", "21.0.0.0", logger);
            // The marker follows a blank line built from the platform's newline, not the fixed
            // "\r\n" of the support notes.
            Assert.EndsWith(Environment.NewLine + Environment.NewLine + "***THIS WAS AN AUTO GENERATED MESSAGE***", report.FeedbackNotes);
            Assert.Equal("Unhandled", report.Subject);
        }
    }
}
