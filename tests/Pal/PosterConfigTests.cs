/*
 * Drives the poster configuration form through its private controls, reached by their field names,
 * while a PalSetup provides a temp settings folder and a local server that logs each request. Each
 * test first stores ServiceSettings, then opens FormMain in local or cloud mode, edits text boxes
 * and clicks buttons with PerformClick inside a Dialogs scope. That scope is given the
 * DialogResult to answer with, and its Shown list holds the message texts the tests compare.
 * Results are checked three ways: against those messages, against the server's request log, and
 * against a fresh ServiceSettings read back from the saved file.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TELBEZO.PAL.CommonSettings;
using TELBEZO.PAL.PosterConfig;
using Xunit;

namespace Program.Tests.Pal
{
    /// <summary>
    /// The poster configuration window, under Xvfb: its buttons are clicked, and its dialogs answered, as a user would.
    /// </summary>
    [Collection("Process environment")]
    public class PosterConfigTests
    {
        /// <summary>
        /// The name is the form's field name passed as a string, so these tests depend on names
        /// such as txtHost and BtnTest staying exactly as they are.
        /// </summary>
        private static T Control<T>(FormMain form, string name) => Dialogs.Field<T>(form, name);

        /// <summary>
        /// Init runs before Show so that the controls already hold the stored settings when a test
        /// reads them; isCloud picks the mode the window opens in.
        /// </summary>
        private static FormMain Open(bool isCloud)
        {
            var form = new FormMain(isCloud);
            form.Init();
            form.Show();
            return form;
        }

        /// <summary>
        /// Polls at most 100 times, 100 ms apart (about 10 seconds), and returns quietly on
        /// timeout, so the assert that follows is what reports a failure.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) { Thread.Sleep(100); }
        }

        [Fact]
        public void The_window_shows_the_settings_and_a_cancel_restores_them()
        {
            using (var pal = new PalSetup())
            {
                // The stored server is "(local)" with 12 days, which opens the window in local
                // mode.
                var settings = pal.SaveSettings(s => { s.DatabaseServer = "(local)"; s.DaysToKeepFiles = 12; });
                var form = Open(false);
                // For a local server the host box shows this address instead of the stored
                // "(local)" text.
                Assert.Equal("http://localhost:7080/", Control<TextBox>(form, "txtHost").Text);
                Assert.True(Control<RadioButton>(form, "RadLocal").Checked);
                Assert.Equal("12", Control<TextBox>(form, "txtDays").Text);
                Assert.Equal(settings.LogDirectory, Control<TextBox>(form, "txtLogPath").Text);

                // The edit is not saved, so the cancel below has a change to discard.
                Control<TextBox>(form, "txtDays").Text = "99";
                // Yes answers the discard question, so the cancel goes ahead.
                using (var dialogs = new Dialogs(DialogResult.Yes))
                {
                    Control<Button>(form, "BtnCancel").PerformClick();
                    Assert.Equal(new[] { "Discard the changes that are not saved?" }, dialogs.Shown);
                }
                // After the discard the box reads the stored 12 again instead of 99, and the
                // window is closed and disposed.
                Assert.Equal("12", Control<TextBox>(form, "txtDays").Text);
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void A_test_starts_the_poster_saves_and_asks_the_server_for_the_organisation()
        {
            using (var pal = new PalSetup())
            {
                pal.SaveSettings(s => s.DaysToKeepFiles = 20);
                var form = Open(true);
                Control<TextBox>(form, "txtDays").Text = "25";
                // OK dismisses the one result message, which carries both the pass line and the
                // server's answer.
                using (var dialogs = new Dialogs(DialogResult.OK))
                {
                    Control<Button>(form, "BtnTest").PerformClick();
                    Assert.Contains("Test passed", dialogs.Shown.Single());
                    Assert.Contains("The server answered: Connected to Test Org", dialogs.Shown.Single());
                }
                // DatabaseServer is Url plus "hivecloud.example", so that segment starts every
                // path the server sees, followed by the organisation id and the function key.
                Assert.Contains("GET /hivecloud.example/TestEndpoint/" + pal.OrganizationId + "/" + PalSetup.Key, pal.Server.Requests);
                // A fresh ServiceSettings reads the saved file, so 25 shows that the test also
                // stored the edited days.
                Assert.Equal(25, new ServiceSettings().DaysToKeepFiles);
                // The poster, started with --compile, fetches the organisation's settings.
                WaitFor(() => pal.Server.Requests.Any(r => r.Contains("GetOrgProjectsByOrgIdAsync")));
                // By the time the projects request is logged, the test expects the settings
                // request for the same organisation to be logged too.
                Assert.Contains("GET /hivecloud.example/GetOrgSettingsByOrgIdAsync?orgGuid=" + pal.OrganizationId, pal.Server.Requests);
                form.Close();
            }
        }

        [Fact]
        public void A_test_fails_on_wrong_days_a_host_outside_the_cloud_or_an_unknown_organisation()
        {
            using (var pal = new PalSetup())
            {
                pal.SaveSettings();
                var form = Open(true);
                using (var dialogs = new Dialogs(DialogResult.OK))
                {
                    // 0 falls below the range of 1 to 32767 that the message names.
                    Control<TextBox>(form, "txtDays").Text = "0";
                    Control<Button>(form, "BtnTest").PerformClick();
                    Control<TextBox>(form, "txtDays").Text = "30";
                    // Days are valid again, so this click fails only because the host is not under
                    // the cloud domain.
                    Control<TextBox>(form, "txtHost").Text = "http://127.0.0.1:1/elsewhere";
                    Control<Button>(form, "BtnTest").PerformClick();
                    // Each failed click shows exactly one message, which gives two in all.
                    Assert.Equal(2, dialogs.Shown.Count);
                    Assert.Contains("The number of days must be between 1 and 32767.", dialogs.Shown[0]);
                    Assert.Contains("is not a valid Cloud HIVE address", dialogs.Shown[1]);
                    Assert.All(dialogs.Shown, m => Assert.StartsWith("Test failed", m));
                }
                form.Close();

                // A new random Id is not in organizations.json, which holds only PalSetup's
                // organisation; the window is reopened so that Init reads it.
                pal.SaveSettings(s => s.Id = Guid.NewGuid());
                form = Open(true);
                using (var dialogs = new Dialogs(DialogResult.OK))
                {
                    Control<Button>(form, "BtnTest").PerformClick();
                    Assert.Contains("The server does not know this organisation", dialogs.Shown.Single());
                }
                form.Close();
            }
        }

        [Fact]
        public void Save_stores_the_settings()
        {
            using (var pal = new PalSetup())
            {
                pal.SaveSettings();
                var form = Open(true);
                Control<TextBox>(form, "txtDays").Text = "14";
                Control<CheckBox>(form, "chkLogWarningsPre2018").Checked = true;
                using (var dialogs = new Dialogs(DialogResult.OK))
                {
                    Control<Button>(form, "BtnSave").PerformClick();
                    Assert.Equal(new[] { "The settings are saved." }, dialogs.Shown);
                }
                var saved = new ServiceSettings();
                Assert.Equal(14, saved.DaysToKeepFiles);
                Assert.True(saved.LogWarningsPre2018);
                // The host was left as SaveSettings stored it, so saving keeps that value.
                Assert.Equal(pal.Url + "hivecloud.example", saved.DatabaseServer);
                // Save closes the window after its message.
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void In_Cloud_mode_a_malformed_host_is_refused_with_or_without_the_cloud_domain()
        {
            using (var pal = new PalSetup())
            {
                pal.SaveSettings();
                // One host is not a URL at all; the other names the cloud domain but lacks the
                // colon after http.
                foreach (var host in new[] { "not a url", "http//posts.hivecloud.example" })
                {
                    // Save closes the window whether or not it saved.
                    var form = Open(true);
                    Control<TextBox>(form, "txtHost").Text = host;
                    using (var dialogs = new Dialogs(DialogResult.OK))
                    {
                        Control<Button>(form, "BtnSave").PerformClick();
                        Assert.Equal(new[] { "The server address " + host + " is not a valid Cloud HIVE address." }, dialogs.Shown);
                    }
                }
                // Neither refused host reached the settings file, so the value from SaveSettings
                // remains.
                Assert.Equal(pal.Url + "hivecloud.example", new ServiceSettings().DatabaseServer);
            }
        }

        [Fact]
        public void Cloud_can_be_chosen_and_saved_when_the_stored_server_is_local()
        {
            using (var pal = new PalSetup())
            {
                pal.SaveSettings(s => s.DatabaseServer = "(local)");
                var form = Open(false);
                // Clicking the radio button switches the window from local to cloud mode before
                // the host is typed.
                Control<RadioButton>(form, "RadCloud").PerformClick();
                Control<TextBox>(form, "txtHost").Text = pal.Url + "hivecloud.example";
                // The messages are not checked here; the scope only answers them.
                using (new Dialogs(DialogResult.OK))
                {
                    Control<Button>(form, "BtnSave").PerformClick();
                }
                Assert.Equal(pal.Url + "hivecloud.example", new ServiceSettings().DatabaseServer);
            }
        }

        [Fact]
        public void Restart_relaunches_the_poster_only_for_a_known_organisation()
        {
            using (var pal = new PalSetup())
            {
                pal.SaveSettings();
                var form = Open(true);
                using (new Dialogs(DialogResult.OK))
                {
                    Control<ToolStripMenuItem>(form, "restartToolStripMenuItem").PerformClick();
                }
                WaitFor(() => pal.Server.Requests.Any(r => r.Contains("GetOrgProjectsByOrgIdAsync")));
                Assert.Contains("GET /hivecloud.example/GetOrgSettingsByOrgIdAsync?orgGuid=" + pal.OrganizationId, pal.Server.Requests);
                form.Close();

                // Guid.Empty is taken as no organisation at all, which the restart refuses with
                // the message below.
                pal.SaveSettings(s => s.Id = Guid.Empty);
                form = Open(true);
                using (var dialogs = new Dialogs(DialogResult.OK))
                {
                    Control<ToolStripMenuItem>(form, "restartToolStripMenuItem").PerformClick();
                    Assert.Contains("This computer has no organisation. Validate the organisation or install PAL first.", dialogs.Shown);
                }
                form.Close();
            }
        }
    }
}
