/*
 * Exercises the PAL add-in's jobs through PalAddIn: each test builds a workshared model, opens it
 * in the host, runs commands such as save, sync, view, print and close, and reads back the JSON
 * bodies posted on each route. Posts are sent without waiting, so results are read through Posted,
 * which polls until the expected count has arrived. Some tests also inspect App's state directly:
 * DocIds maps the central path to the session id, DocSessionRecords and private fields are keyed
 * by that id, and several values sit in static Common fields. The first test instead loads the
 * real loader against a PalSetup server and checks that it stops at the subscription check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using Program.Tests.Pal;
using Program.Tests.Revit;
using TELBEZO.HIVE.PAL.Revit;
using MyElementInfo = TELBEZO.PAL.Shared.MyElementInfo;
using Xunit;

namespace Program.Tests.PalRevit
{
    /// <summary>
    /// The PAL add-in for Revit. Its licence check lets nothing past it here, so the jobs behind it run in PalAddIn:
    /// the add-in wired as OnStartup wires it, a model opened in the Revit stand-in host, and what it posts read back.
    /// The routes that the add-in keeps hidden are the placeholders s&lt;id&gt; of its string stand-in.
    /// </summary>
    [Collection("Process environment")]
    public class PalRevitTests
    {
        /// <summary>
        /// Returns the active document so that tests can change it; a second Open in the same test
        /// passes the wait at once, because DocIds is no longer empty.
        /// </summary>
        private static Document Open(PalAddIn pal, string model)
        {
            pal.Run("open " + model);
            // The add-in registers the model's session once its session record has come back (it awaits it).
            for (int i = 0; i < 100 && pal.App.DocIds.Count == 0; i++) { System.Threading.Thread.Sleep(100); }
            return pal.Host.UIApplication.ActiveUIDocument.Document;
        }

        [Fact]
        public void The_startup_add_in_loads_the_PAL_add_in_which_stops_at_the_refused_subscription()
        {
            using (var setup = new PalSetup())
            {
                // The saved cloud settings point the loader's subscription check at the PalSetup
                // server.
                setup.SaveSettings();
                // Clears the process-wide log so this run writes to setup.Folder/logs, where
                // exactly one log file is expected below.
                PalAddIn.ResetLog();
                string loader = Path.Combine(AddInFolders.PartOutput("005_TELBEZOHIVEPALStartup"), "LoadUIByRevitVersion", "2026", "TELBEZO.HIVE.PAL.Loader.dll");
                var host = new RevitHost.Host("2026");
                // The loader is created from its file path, so it runs as built in the startup
                // output folder.
                var app = (IExternalApplication)Activator.CreateInstanceFrom(loader, "TELBEZO.HIVE.PAL.Loader.App").Unwrap();

                // OnStartup reports Succeeded even though the subscription is refused; the refusal
                // shows only in the log and in evenCanRun.
                Assert.Equal(Result.Succeeded, app.OnStartup(host.ControlledApplication));
                Assert.Contains(setup.Server.Requests, r => r.EndsWith("/Licensing/CheckSubscriptionAsync?orgId=" + setup.OrganizationId));
                string log = File.ReadAllText(Directory.GetFiles(Path.Combine(setup.Folder, "logs")).Single());
                Assert.Contains("Subscription does not exist or is invalid and/or disabled!", log);
                Assert.False(App.myapp.evenCanRun);
                Assert.Equal(Result.Succeeded, app.OnShutdown(host.ControlledApplication));
            }
        }

        [Fact]
        public void Start_up_takes_the_service_from_the_settings_and_subscribes_to_Revit()
        {
            using (var pal = new PalAddIn())
            {
                // Both the API url and the posting url come from the stored DatabaseServer, and
                // the queue path comes from QueueDirectory.
                Assert.Equal(pal.Settings.DatabaseServer, Common.ApiUrl);
                Assert.Equal(pal.Settings.DatabaseServer, Common.PostingURL);
                Assert.Equal(pal.Settings.QueueDirectory, Common.s_strQueuePath);

                // With the events unsubscribed, no session is registered, so Open waits its full
                // 10 seconds and nothing is posted within the 2 seconds after it.
                pal.Call("UnsubscribeFromAllEvents", pal.Host.ControlledApplication);
                Open(pal, pal.Model());
                Assert.Empty(pal.Posted("LogDocSession/SaveDocSessionExpanded", seconds: 2));
            }
        }

        [Fact]
        public void Opening_a_workshared_model_posts_and_keeps_its_session_record()
        {
            using (var pal = new PalAddIn())
            {
                string model = pal.Model();
                Open(pal, model);

                // Opening one model posts exactly one session record.
                var session = pal.Posted("LogDocSession/SaveDocSessionExpanded").Single();
                string central = Path.Combine(pal.Folder, "central", "Tower.rvt");
                // The values follow Model: the central path from its central attribute, 2 user
                // worksets, both open, and 1 editable, because Interior has editable="false".
                Assert.Equal(new object[] { central, "Tower.rvt", model, new FileInfo(model).Length, "2026", 2, 2, 1 },
                    new object[] { (string)session["CentralFileName"], (string)session["ShortFileName"], (string)session["LocalFileName"], (long)session["LocalFileSize"],
                        (string)session["RevitVersion"], (int)session["WorksetCt"], (int)session["WorksetOpenCt"], (int)session["WorksetEditCt"] });
                // The posted Id is the session id the add-in stores in DocIds under the central
                // path, and it keys the kept record in DocSessionRecords.
                Guid id = (Guid)session["Id"];
                Assert.Equal(id, pal.App.DocIds[central]);
                Assert.Equal(central, pal.App.DocSessionRecords[id].CentralFileName);
            }
        }

        [Fact]
        public void Opening_saving_syncing_leaving_a_view_and_closing_post_their_events()
        {
            using (var pal = new PalAddIn())
            {
                Open(pal, pal.Model());
                // Waits for the post from opening before running the other commands, so the count
                // of 7 below covers all of them.
                pal.Posted("s7980");
                pal.Run("save", "sync", "view 6", "close");

                var events = pal.Posted("s7980", 7);
                // The names are sorted because the posts are sent without waiting and may arrive
                // in any order.
                Assert.Equal(new[] { "Close", "Open", "SaveComplete", "SaveInit", "SyncComplete", "SyncInit", "ViewInit" }, events.Select(e => (string)e["EventName"]).OrderBy(n => n));
                var view = events.Single(e => (string)e["EventName"] == "ViewInit");
                // ViewInit reports the view being left, view 5 (Level 1 Plan), not Section A,
                // which "view 6" switches to.
                Assert.Equal(new object[] { "Level 1 Plan", 5L }, new object[] { (string)view["ViewName"], (long)view["ViewId"] });
                Assert.Equal("Shared Levels", (string)events.Single(e => (string)e["EventName"] == "SyncComplete")["ActiveWorksetName"]);
            }
        }

        [Fact]
        public void The_model_summary_counts_its_elements_and_view_types()
        {
            using (var pal = new PalAddIn())
            {
                Open(pal, pal.Model());

                var summary = pal.Posted("s8198").First();
                // The counts follow Model: 1 level, 2 placed rooms, 1 material, 1 warning and 2
                // user worksets.
                Assert.Equal(new[] { 1, 2, 1, 1, 2 }, new[] { "LevelCt", "PlacedRoomCt", "MaterialCt", "WarningCt", "WorksetCt" }.Select(n => (int)summary[n]));
                var viewTypes = pal.Posted("s8228").First().ToDictionary(v => (string)v["ViewTypeName"], v => (int)v["ViewCt"]);
                Assert.Equal(1, viewTypes["Sheets"]);
                // Views 5 and 6 are summed over every type except Sheets and Duplicate Legends, so
                // the test does not depend on how the two views are split into types.
                Assert.Equal(2, viewTypes.Where(v => v.Key != "Sheets" && v.Key != "Duplicate Legends").Sum(v => v.Value));
            }
        }

        [Fact]
        public void The_warnings_of_a_model_are_posted_with_their_elements_and_a_summary()
        {
            using (var pal = new PalAddIn())
            {
                Open(pal, pal.Model());

                // One post holds one entry per element of the single warning: elements 20 and 21,
                // Office and Store, both on level 10.
                var warnings = pal.Posted("s8284").Single();
                Assert.Equal(new[] { "Office", "Store" }, warnings.Select(w => (string)w["ElementName"]).OrderBy(n => n));
                Assert.All(warnings, w => Assert.Equal("Level 1", (string)w["LevelName"]));
                Assert.NotEmpty(pal.Posted("s8314").Single());
                // The static view model holds both counts as strings: one warning of one kind.
                Assert.Equal(new[] { "1", "1" }, new[] { WarningsViewModel.WarningCt, WarningsViewModel.WarningTypeCt });
            }
        }

        [Fact]
        public void The_warning_summary_counts_the_elements_of_each_kind_of_warning()
        {
            using (var pal = new PalAddIn())
            {
                string model = pal.Model();
                // Adds a second warning, on element 30, in front of the link, which gives two
                // kinds of warning.
                File.WriteAllText(model, File.ReadAllText(model).Replace("<Link", "<Warning severity=\"Warning\" text=\"Room is not enclosed.\" elements=\"30\" /><Link"));
                Open(pal, model);

                // One summary entry per kind: the overlap warning has 2 elements and the new one
                // has 1, sorted to {1, 2}.
                Assert.Equal(new[] { 1, 2 }, pal.Posted("s8314").Single().Select(s => (int)s["WarningCt"]).OrderBy(n => n));
            }
        }

        [Fact]
        public void Changes_made_in_a_view_are_counted_and_reported_when_the_view_is_left()
        {
            using (var pal = new PalAddIn())
            {
                var doc = Open(pal, pal.Model());
                // The deletion runs in a committed transaction on the open document, as a change
                // made in the current view.
                using (var transaction = new Transaction(doc, "Change"))
                {
                    transaction.Start();
                    doc.Delete(new ElementId(30));
                    transaction.Commit();
                }
                pal.Run("view 6");

                Guid id = pal.App.DocIds.Values.Single();
                // The private deletedElements map, keyed by session id, holds exactly the deleted
                // element 30.
                Assert.Equal(30, Assert.Single(((Dictionary<Guid, List<MyElementInfo>>)Field(pal.App, "deletedElements"))[id]).ElementId);
                // The open and the view change give two event posts; ViewInit is the one that
                // carries the change count.
                var left = pal.Posted("s7980", 2).Single(e => (string)e["EventName"] == "ViewInit");
                // The single deletion makes ActionCt 1.
                Assert.Equal(1, (int)left["ActionCt"]);
            }
        }

        [Fact]
        public void A_print_job_is_posted_with_the_sheets_printed_and_the_views_that_failed()
        {
            using (var pal = new PalAddIn())
            {
                string model = pal.Model();
                // Adds two template views, 8 and 9, marked with IsTemplate 1; they are the views
                // expected to fail in printing.
                File.WriteAllText(model, File.ReadAllText(model).Replace("</RevitDocument>",
                    "<Element id=\"8\" class=\"View\" name=\"Plan Template\"><Parameter name=\"IsTemplate\" storage=\"Integer\">1</Parameter></Element>" +
                    "<Element id=\"9\" class=\"View\" name=\"Section Template\"><Parameter name=\"IsTemplate\" storage=\"Integer\">1</Parameter></Element></RevitDocument>"));
                Open(pal, model);
                // Prints view 5, sheet 7 (numbered A101) and the two templates.
                pal.Run("print 5;7;8;9");

                var job = pal.Posted("s8172").Single();
                // The counts are the names plus one.
                Assert.Equal(new object[] { "Level 1 Plan|A101|", "Plan Template|Section Template|", 3, 3 }, new object[] { (string)job["Printer"], (string)job["Papers"], (int)job["PrintCt"], (int)job["FailureCt"] });

                // A list of one name is sent with its name.
                pal.Run("print 5;8");
                // The second job is the later of the two posts on the route.
                job = pal.Posted("s8172", 2).Last();
                Assert.Equal(new object[] { "Level 1 Plan|", "Plan Template|", 2, 2 }, new object[] { (string)job["Printer"], (string)job["Papers"], (int)job["PrintCt"], (int)job["FailureCt"] });
            }
        }

        [Fact]
        public void The_linked_files_are_posted_once_while_they_stay_the_same()
        {
            using (var pal = new PalAddIn())
            {
                var doc = Open(pal, pal.Model());

                // One post on SaveLinks carries the one link from Model, with the path, status and
                // type written there.
                var link = pal.Posted("LogLink/SaveLinks").Single().Single();
                Assert.Equal(new[] { Path.Combine(pal.Folder, "Site.rvt"), "Loaded", "RevitLink" }, new[] { (string)link["LinkPath"], (string)link["LinkStatus"], (string)link["LinkType"] });
                // Sends the links again with the same document, central path and session id.
                LinkLog.SendLinks(doc, pal.App.DocIds.Keys.Single(), pal.App.DocIds.Values.Single(), true, new RevitDataService());
                // Still a single post, because the links have not changed since the first send.
                Assert.Single(pal.Posted("LogLink/SaveLinks"));
            }
        }

        [Fact]
        public void The_add_ins_loaded_in_Revit_are_posted_with_the_session()
        {
            using (var pal = new PalAddIn())
            {
                string addIn = Path.Combine(pal.Folder, "addin", "Other.dll");
                // Builds a separate add-in assembly whose application class is Other.AddIn.App and
                // loads it into the host before the model is opened.
                AddInFolders.Compile(addIn, "Other.AddIn.App", Path.Combine(pal.Folder, "other.txt"));
                pal.Host.Load(addIn);
                Open(pal, pal.Model());

                var addIns = pal.Posted("LogAddIn/SaveAddIns").Single();
                // The posted list holds only that add-in, tied to the session id of the opened
                // model.
                Assert.Equal("Other.AddIn.App", (string)addIns.Single()["Name"]);
                Assert.Equal(pal.App.DocIds.Values.Single(), (Guid)addIns.Single()["DocSessionId"]);
            }
        }

        [Fact]
        public void The_machine_is_posted_with_what_can_be_read_without_WMI()
        {
            using (var pal = new PalAddIn())
            {
                Open(pal, pal.Model());

                var machine = pal.Posted("s8046").Single();
                // Machine name and OS come from Environment; BIOS and CPU read "Unknown" and RAM
                // and slots 0, as this test expects without WMI.
                Assert.Equal(new object[] { Environment.MachineName, Environment.OSVersion.VersionString, "Unknown", "Unknown", 0, 0 },
                    new object[] { (string)machine["MachineName"], (string)machine["OperatingSystem"], (string)machine["Bios"], (string)machine["Cpu"], (int)machine["Ram"], (int)machine["Slots"] });
            }
        }

        [Fact]
        public void The_analytics_session_starts_for_the_signed_in_user_whose_map_is_posted()
        {
            using (var pal = new PalAddIn())
            using (var trace = new StringWriter())
            {
                // The listener captures what StartAnalyticsSession writes to Trace; it is removed
                // in finally so that a failure does not leave it attached to the process-wide
                // listener list.
                var listener = new TextWriterTraceListener(trace);
                Trace.Listeners.Add(listener);
                try
                {
                    pal.Call("StartAnalyticsSession");
                }
                finally
                {
                    Trace.Listeners.Remove(listener);
                }

                var map = pal.Posted("s8260").Single();
                // DisplayName is the user name as it stands, and UserName is its lower-case form.
                Assert.Equal(new[] { Environment.UserName, Environment.UserName.ToLowerInvariant() }, new[] { (string)map["DisplayName"], (string)map["UserName"] });
                Assert.Contains("analytics: session started: TELBEZO.HIVE.PAL.Revit", trace.ToString());
                Assert.Contains(Environment.UserName + " <", trace.ToString());
            }
        }

        [Fact]
        public void Revit_takes_up_a_session_guid_for_the_user_and_a_post_that_fails_is_queued()
        {
            using (var pal = new PalAddIn())
            {
                // Processes end while the add-in looks for the user's analytics helper among them.
                var churn = Process.Start("sh", "-c \"end=$(($(date +%s)+3)); for k in 1 2 3 4; do (while [ $(date +%s) -lt $end ]; do sleep 0.005 & sleep 0.003; done; wait) & done; wait\"");
                // Half a second lets the churn get going before Initialize starts looking through
                // the processes.
                System.Threading.Thread.Sleep(500);
                pal.Host.Initialize();
                churn.WaitForExit();
                // The guid file sits in the queue folder, named by the current user's guid, and
                // holds LocalGuid on one line.
                string guidFile = Path.Combine(pal.Settings.QueueDirectory, "LocalGuid_" + Common.GetCurrentUserGuid() + ".txt");
                Assert.Equal(Common.LocalGuid.ToString(), File.ReadAllLines(guidFile).Single());

                Guid session = Guid.NewGuid();
                Assert.True(PostingUtils.PostAsync(new { Value = 7 }, "s8172", session, true, "http://127.0.0.1:1/").Result);
                Assert.False(PostingUtils.PostAsync(new { Value = 8 }, "s8172", session, false, "http://127.0.0.1:1/").Result);
                // Queue files are named route-session-*.json, and only the body with Value 7 was
                // written.
                string queued = Assert.Single(Directory.GetFiles(pal.Settings.QueueDirectory, "s8172-" + session + "-*.json"));
                Assert.Equal("{\"Value\":7}", File.ReadAllText(queued));

                // Shutting the host down removes the user's guid file.
                pal.Host.Shutdown();
                Assert.False(File.Exists(guidFile));
            }
        }

        [Fact]
        public void Revit_starts_the_analytics_helper_beside_the_add_in_for_the_user()
        {
            // The helper is looked for in an Accounting folder beside the add-in's own assembly.
            string helper = Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location), "Accounting", "TELBEZO-Analytics.exe");
            using (var pal = new PalAddIn())
            {
                string arguments = Path.Combine(pal.Folder, "arguments.txt");
                Directory.CreateDirectory(Path.GetDirectoryName(helper));
                // A shell script in the helper's place writes the arguments it receives to
                // arguments.txt.
                File.WriteAllText(helper, "#!/bin/sh\necho \"$@\" > " + arguments + "\n");
                Process.Start("chmod", "+x " + helper).WaitForExit();
                try
                {
                    pal.Host.Initialize();
                    for (int i = 0; i < 50 && !File.Exists(arguments); i++) { System.Threading.Thread.Sleep(100); }
                    // echo would join separate arguments with spaces, so the pipes show that the
                    // user guid, user name and application id come as one argument.
                    Assert.Equal(Common.GetUserGuid() + "|" + Environment.UserName + "|" + Common.GetApplicationId(), File.ReadAllText(arguments).Trim());
                }
                finally
                {
                    // The helper folder is removed in finally so that later tests do not start the
                    // script.
                    Directory.Delete(Path.GetDirectoryName(helper), true);
                }
            }
        }

        [Fact]
        public void The_journal_tells_where_the_model_was_opened_from_and_whether_it_was_audited()
        {
            // The audit check box line comes after the File Name lines of OldTower and Harbour,
            // but not directly after Tower's, which the expected values below match.
            string journal = "' Journal of the session\n" +
                " Jrn.Data \"File Name\" , \"IDOK\" , \"C:\\cache\\Tower.rvt\"\n" +
                " Jrn.Data \"File Name\" , \"IDOK\" , \"C:\\cache\\OldTower.rvt\"\n" +
                " Jrn.CheckBox \"Modal , Open , Dialog_Revit_OpenDocument\" , \"Audit, Control_Revit_Audit\" , True\n" +
                " Jrn.Data \"File Name\" , \"IDOK\" , \"C:\\cache\\Harbour.rvt\"\n" +
                " Jrn.CheckBox \"Modal , Open , Dialog_Revit_OpenDocument\" , \"Audit, Control_Revit_Audit\" , True\n";
            using (var pal = new PalAddIn(journal))
            {
                Open(pal, pal.Model("Harbour"));
                Open(pal, pal.Model());

                // After Tower is opened last, the journal information ends with Tower's cached
                // path.
                Assert.EndsWith("model \"C:\\cache\\Tower.rvt\"", Common.JournalLogInformation);
                var sessions = pal.Posted("LogDocSession/SaveDocSessionExpanded", 2);
                // Harbour is posted as audited and Tower is not.
                Assert.Equal(new[] { "Harbour.rvt True", "Tower.rvt False" }, sessions.Select(s => s["ShortFileName"] + " " + s["IsAudit"]).OrderBy(s => s));
            }
        }

        [Fact]
        public void The_model_properties_are_read_for_the_model_info_pane()
        {
            using (var pal = new PalAddIn())
            {
                var doc = Open(pal, pal.Model());
                // Waits for the warnings post from the open before the handler is attached, so
                // changes raised by the open itself are not recorded.
                pal.Posted("s8284");
                var changed = new List<string>();
                pal.App.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

                pal.App.UpdateDocumentProperties(doc, pal.App.DocIds.Keys.Single(), pal.App.DocIds.Values.Single(), false, true);
                // The values follow Model: one level holding 2 rooms, 1 sheet, 1 warning and 1
                // link.
                Assert.Equal(new[] { "Level 1" }, pal.App.LevelAsMyItem.Select(l => l.LevelName));
                Assert.Equal("2", pal.App.RoomsByLevel.Single().Value);
                Assert.Equal(new object[] { 0, "1", "1", "1" }, new object[] { pal.App.RoomOrSpace, pal.App.TotalSheetCt, pal.App.WarningCt, pal.App.LinkCt });
                // Updating the properties raises only the Startup change.
                Assert.Equal(new[] { "Startup" }, changed);
            }
        }

        /// <summary>
        /// Reads a private instance field by name through reflection, for state such as
        /// deletedElements that App does not expose.
        /// </summary>
        private static object Field(object target, string name) =>
            target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
    }
}
