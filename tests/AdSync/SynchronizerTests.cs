/*
 * Runs the synchronizer program in a separate application domain, against a local accounts HTTP
 * server and a sample directory file. The constructor finds the repository root and points the
 * directory environment variable at the sample file. It also copies the accounts state into a
 * per-test folder, starts the server and writes a configuration file for the new domain. Dispose
 * unloads the domain, stops the server and restores the variable. The nested Program class is
 * created inside the domain and called across it, and RunLog reads back the workbook that an
 * unattended run writes.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using TELBEZO.Account.ActiveDirectory;
using TELBEZO.Account.ActiveDirectory.Synchronizer;
using TELBEZO.Authentication.Enumerations;
using TELBEZO.Util.LoggingTools;
using Xunit;

namespace Program.Tests.AdSync
{
    /// <summary>
    /// The AD Synchronizer (003) against the accounts web API stand-in and the sample forest of the Active Directory
    /// stand-in. The program runs in an application domain of its own, whose configuration points the accounts
    /// servers' address (its settings s0 and s316) at the test's server, as its App.config points it at this machine.
    /// The sync engine's authorization key is one of the program's hidden strings, so the runs stop at that check;
    /// the publish and login tests call the program's accounts link, behind it.
    /// </summary>
    [Collection("Process environment")]
    public class SynchronizerTests : IDisposable
    {
        /// <summary>
        /// SIDs of users in the sample directory. Ann's title and mobile number on the server are
        /// not in the snapshot the publish test builds, so they come from that directory.
        /// </summary>
        private const string AnnSid = "S-1-5-21-1004336348-1177238915-682003330-1107";
        private const string BobSid = "S-1-5-21-1004336348-1177238915-682003330-1108";
        /// <summary>
        /// The ID that the admin login returns, and the user ID that Publish imports as.
        /// </summary>
        private static readonly Guid Admin = new Guid("6f1c2f0e-3b7a-4c55-9a51-0d2f4c1a7e01");

        private readonly string folder = Path.Combine(Path.GetTempPath(), "sync-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so Dispose can restore the variable, which is shared by the whole process.
        /// </summary>
        private readonly string previous = Environment.GetEnvironmentVariable("TELBEZO_AD_DIRECTORY");
        private readonly AccountsServer.Server server;
        private readonly AppDomain domain;

        public SynchronizerTests()
        {
            Directory.CreateDirectory(folder);
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the test binaries' folder, one parent at a time, until it finds the
            // solution file.
            while (!File.Exists(Path.Combine(repo, "Program.sln")))
            {
                repo = Path.GetDirectoryName(repo.TrimEnd('/', '\\'));
            }

            Environment.SetEnvironmentVariable("TELBEZO_AD_DIRECTORY", Path.Combine(repo, "stubs", "ActiveDirectory", "SampleDirectory.xml"));
            string state = Path.Combine(folder, "state.json");
            // The server works on a copy, so changes a test makes never reach the stubs' file.
            File.Copy(Path.Combine(repo, "stubs", "AccountsServer", "accounts.json"), state);
            server = new AccountsServer.Server(Account.TestServer.FreePort(), state);
            server.Start();

            string config = Path.Combine(folder, "Synchronizer.config");
            // The new domain reads its appSettings from this file, so both keys carry the local
            // server's API address.
            File.WriteAllText(config, "<configuration><appSettings><add key='s0' value='" + server.Url + "api' /><add key='s316' value='" + server.Url + "api' /></appSettings></configuration>");
            // The application base is the test folder, so the domain loads the same assemblies
            // from there.
            domain = AppDomain.CreateDomain("Synchronizer", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
        }

        public void Dispose()
        {
            AppDomain.Unload(domain);
            server.Dispose();
            Environment.SetEnvironmentVariable("TELBEZO_AD_DIRECTORY", previous);
        }

        /// <summary>The program's code, called in the domain.</summary>
        public sealed class Program : MarshalByRefObject
        {
            /// <summary>
            /// ExecuteAssembly runs the program's entry point with these arguments in the current
            /// domain, which is the one this object was created in.
            /// </summary>
            public void Run(string[] args) =>
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(TELBEZOAccountsLink).Assembly.Location, args);

            public string Publish(string snapshotXml, string dataFolder)
            {
                // The kept snapshot goes to the test's folder, not to the program's data folder under /usr/share.
                Common.DataFolderPath = dataFolder;
                Common.ConfigFilePath = Path.Combine(dataFolder, "snapshot.xml");
                // Wait blocks until sign-in completes and rethrows any failure wrapped in an
                // AggregateException.
                Common.GetAuthenticationTools().SignInAsync(AuthenticationMethod.TELBEZOAccounts).Wait();
                var ds = new ADGroupsAndUsersDS();
                // The snapshot crosses the domain boundary as XML text and is rebuilt here.
                ds.ReadXml(new StringReader(snapshotXml));
                var log = new EventLoggingDSFunctions();
                TELBEZOAccountsLink.StartImportUsers(Admin, ds, log, true);
                // Returns the logged descriptions joined by newlines, so an empty string means
                // nothing was logged.
                return string.Join("\n", log.EventLoggingDS.Event.Rows.Cast<DataRow>().Select(r => r["Description"]));
            }

            public string ConfigFilePath => Common.ConfigFilePath;

            public string Login(string email, string password) =>
                TELBEZOAccountsLink.TryValidateLogin(email, password, out Guid id, out string message) ? id.ToString() : "refused: " + message;

            public string CheckVersion()
            {
                var info = TELBEZOAccountsLink.CheckProductVersion();
                var download = TELBEZOAccountsLink.GetProductDownloadInfo();
                return info.IsLatest + " " + info.MinVersionRequired + " " + info.LatestVersion + " " + download.FileName + " " + download.DownloadUri;
            }
        }

        /// <summary>
        /// Creates Program inside the domain and returns a proxy, since Program derives from
        /// MarshalByRefObject; calls on it run in that domain.
        /// </summary>
        private Program InDomain() => (Program)domain.CreateInstanceAndUnwrap(typeof(Program).Assembly.FullName, typeof(Program).FullName);

        private string Settings(bool allowUnattended)
        {
            string file = Path.Combine(folder, "ADSyncSettings.xml");
            // Each call rewrites the same settings file, with the logs going to the Logs subfolder
            // that RunLog reads.
            ActiveDirectorySyncSettingsDALFile.Save(new ActiveDirectorySyncSettings { LogFilesFolder = Path.Combine(folder, "Logs"), AllowUnattendedResync = allowUnattended }, file);
            return file;
        }

        /// <summary>The events of the newest run log of the log folder.</summary>
        private string[] RunLog()
        {
            // Takes the newest UnattendedSync workbook by write time, so after two runs the second
            // is read.
            string file = Directory.GetFiles(Path.Combine(folder, "Logs"), "UnattendedSync_*.xlsx").OrderBy(f => File.GetLastWriteTimeUtc(f)).Last();
            using (var workbook = new XLWorkbook(file))
            {
                // Skips the header row and joins the second and third cells, giving lines such as
                // "Success: ...".
                return workbook.Worksheets.First().RowsUsed().Skip(1).Select(r => r.Cell(2).GetString() + ": " + r.Cell(3).GetString()).ToArray();
            }
        }

        [Fact]
        public void The_unattended_run_checks_the_directory_the_version_and_the_sign_in_then_meets_the_engines_key_check()
        {
            // The switch is given in upper case here and in lower case in the next test.
            InDomain().Run(new[] { "/UNATTENDED", "/settings:" + Settings(true) });

            var log = RunLog();
            Assert.Equal("Success: Signed in to TELBEZO Accounts.", log[0]);
            Assert.StartsWith("Error: The unattended run failed: ", log[1]);
            Assert.Contains("can only be assigned to AD-Sync", log[1]);
        }

        [Fact]
        public void The_unattended_run_stops_without_permission_or_when_the_server_requires_a_newer_version()
        {
            string settings = Settings(false);
            InDomain().Run(new[] { "/unattended", "/settings:" + settings });
            Assert.Contains("Error: The settings file " + settings + " does not allow unattended resynchronization.", RunLog());

            // The server's state is changed only under its lock.
            lock (server.Lock)
            {
                server.State.Product.MinVersionRequired = "20.1.0";
                server.State.Product.LatestVersion = "20.1.0";
            }

            System.Threading.Thread.Sleep(1100); // a new log file name (it holds the second)
            InDomain().Run(new[] { "/unattended", "/settings:" + Settings(true) });
            var log = RunLog();
            Assert.Contains("Error: TELBEZO Accounts requires a newer version of this program: update it.", log);
            // The version check stops the run before sign-in, so no sign-in event is logged.
            Assert.DoesNotContain(log, e => e.Contains("Signed in"));
        }

        [Fact]
        public void Publishing_uploads_the_users_and_groups_with_their_directory_details_and_keeps_the_snapshot()
        {
            var ds = new ADGroupsAndUsersDS();
            var sales = ds.CTCADGroup.AddCTCADGroupRow(Guid.NewGuid(), (int)ChangeStates.Added, "S-1-5-21-1004336348-1177238915-682003330-1105", "S-1-5-21-1004336348-1177238915-682003330", "SalesTeam", "Sales Team", "Everyone in sales");
            var ann = ds.TELBEZOUser.AddTELBEZOUserRow(Guid.NewGuid(), (int)ChangeStates.Added, AnnSid, "S-1-5-21-1004336348-1177238915-682003330", "alee", "Ann Lee", "Key accounts", "ann.lee@corp.example", "Ann", "Lee", true, false);
            var bob = ds.TELBEZOUser.AddTELBEZOUserRow(Guid.NewGuid(), (int)ChangeStates.Added, BobSid, "S-1-5-21-1004336348-1177238915-682003330", "bking", "Bob King", "", "bob.king@corp.example", "Bob", "King", true, false);
            ds.GroupUserLookup.AddGroupUserLookupRow(sales, ann, (int)ChangeStates.Added);
            ds.GroupUserLookup.AddGroupUserLookupRow(sales, bob, (int)ChangeStates.Added);
            var writer = new StringWriter();
            ds.WriteXml(writer);

            var program = InDomain();
            // The log is passed as the assertion message, so a failure shows what was logged.
            string publishLog = program.Publish(writer.ToString(), Path.Combine(folder, "Data"));
            Assert.True(publishLog == "", publishLog);

            lock (server.Lock)
            {
                var group = server.State.Groups.Single();
                Assert.Equal(new[] { "Sales Team", "Everyone in sales" }, new[] { group.Name, group.Description });
                var annKept = server.State.Users.Single(u => u.Email == "ann.lee@corp.example");
                Assert.Equal(new[] { "Ann", "Lee", "Account Manager", "+1 555 0101", AnnSid }, new[] { annKept.FirstName, annKept.LastName, annKept.Title, annKept.Mobile, annKept.ADSystemID });
                Assert.True(annKept.Enabled);
                Assert.Equal(new[] { "Sales Team" }, annKept.Groups);
                Assert.False(server.State.Users.Single(u => u.Email == "bob.king@corp.example").Enabled); // disabled in the directory
                // The whole publish is recorded as a single import.
                Assert.Single(server.State.Imports);
            }

            var kept = new ADGroupsAndUsersDS();
            // Publish set ConfigFilePath inside the data folder, and the snapshot kept there holds
            // both users.
            kept.ReadXml(program.ConfigFilePath);
            Assert.Equal(2, kept.TELBEZOUser.Count);
        }

        [Fact]
        public void The_login_test_takes_only_company_admins_and_the_version_check_offers_the_download()
        {
            var program = InDomain();
            // Only the admin pair returns an ID. A wrong password and a non-admin user are both
            // refused.
            Assert.Equal(Admin.ToString(), program.Login("admin@example.com", "Admin-Pass-1"));
            Assert.StartsWith("refused: ", program.Login("admin@example.com", "wrong"));
            Assert.StartsWith("refused: ", program.Login("user@example.com", "User-Pass-1"));

            lock (server.Lock)
            {
                // A latest version above the program's makes IsLatest false, while the minimum
                // stays as the state file has it.
                server.State.Product.LatestVersion = "20.2.0";
            }

            Assert.Equal("False 20.0.1 20.2.0 TELBEZOADSynchronizerSetup.exe " + server.Url + "api/files/TELBEZOADSynchronizerSetup.exe", program.CheckVersion());
        }
    }
}
