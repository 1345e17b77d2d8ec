/*
 * Tests the AD sync library without a directory, all from one dataset that Snapshot builds: a
 * group, a user linked to AD, one who is not, and one membership. The first tests work on that
 * dataset directly: lookups, copies compared with IsEqual, and round trips through the snapshot
 * and settings files. The engine test deletes and unlinks rows and reads its event log. The UI
 * tests host the control and the settings dialog, call their private click handlers by reflection
 * through Click, and answer message boxes through Dialogs, whose Shown list is what they assert
 * on.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TELBEZO.Account.ActiveDirectory;
using TELBEZO.Util.EmailTools;
using TELBEZO.Util.LoggingTools;
using Xunit;

namespace Program.Tests.AdSync
{
    /// <summary>
    /// The parts of the AD sync library (001) that work without a directory: the snapshot and its file,
    /// the settings and their file, the engine's removals and unlinking, and the control's lists,
    /// settings dialog and test notification.
    /// </summary>
    [Collection("Process environment")] // WinForms windows, and the library's shared e-mail functions.
    public class AdSyncLibraryTests
    {
        /// <summary>
        /// The key that the library, engine and control accept here; each test also checks that
        /// "s76" is rejected with ArgumentOutOfRangeException.
        /// </summary>
        private const string Key = "AD-Sync";

        /// <summary>
        /// Ann has an AD system ID, domain and account name, so she is linked; Bob has nulls there,
        /// so he is not. AcceptChanges leaves every row Unchanged, so what Save or the control sees
        /// later is only what each test changes afterwards.
        /// </summary>
        private static ADGroupsAndUsersDS Snapshot(out ADGroupsAndUsersDS.CTCADGroupRow sales, out ADGroupsAndUsersDS.TELBEZOUserRow ann, out ADGroupsAndUsersDS.TELBEZOUserRow bob)
        {
            var ds = new ADGroupsAndUsersDS();
            sales = ds.CTCADGroup.AddCTCADGroupRow(Guid.NewGuid(), (int)ChangeStates.Unchanged, "S-1-5-21-1-2-3-1100", "S-1-5-21-1-2-3", "Sales", "Sales", "Sales team");
            ann = ds.TELBEZOUser.AddTELBEZOUserRow(Guid.NewGuid(), (int)ChangeStates.Unchanged, "S-1-5-21-1-2-3-1001", "S-1-5-21-1-2-3", "ann", "Ann Lee", "", "ann@acme.example", "Ann", "Lee", true, false);
            bob = ds.TELBEZOUser.AddTELBEZOUserRow(Guid.NewGuid(), (int)ChangeStates.Unchanged, null, null, null, "Bob Roe", "", "bob@acme.example", "Bob", "Roe", true, false);
            ds.GroupUserLookup.AddGroupUserLookupRow(sales, ann, (int)ChangeStates.Unchanged);
            ds.AcceptChanges();
            return ds;
        }

        [Fact]
        public void The_snapshot_finds_rows_compares_copies_and_round_trips_through_its_file()
        {
            var ds = Snapshot(out var sales, out var ann, out var bob);
            // The lookups ignore case: a lower-case system ID finds Ann and an upper-case address
            // finds Bob.
            Assert.Same(ann, ds.TELBEZOUser.FindByADSystemID("s-1-5-21-1-2-3-1001"));
            Assert.Same(bob, ds.TELBEZOUser.FindByEmailAddress("BOB@acme.example"));
            Assert.Same(sales, ds.CTCADGroup.FindByADSystemID("S-1-5-21-1-2-3-1100"));
            Assert.Same(ann, ds.GroupUserLookup.FindByGroupIDUserID(sales.ID, ann.ID).TELBEZOUserRow);
            Assert.Single(sales.GetGroupUserLookupRows());
            Assert.True(ann.IsActiveDirectoryLinked);
            Assert.False(bob.IsActiveDirectoryLinked);
            // Only Ann counts, because Bob has no system ID.
            Assert.Equal(1, ds.TELBEZOUser.GetADLinkedUserCount());
            Assert.Equal("bob@acme.example", ds.TELBEZOUser.Where(u => !u.IsActiveDirectoryLinked).Single().EmailAddress);

            // IsEqual ignores AlreadyUpdated but sees a changed LastName, so a copy stays equal
            // until real data differs.
            var copy = (ADGroupsAndUsersDS)ds.Copy();
            Assert.True(copy.IsEqual(ds));
            copy.TELBEZOUser.FindByID(bob.ID).AlreadyUpdated = true;
            Assert.True(copy.IsEqual(ds));
            copy.TELBEZOUser.FindByID(bob.ID).LastName = "Rowe";
            Assert.False(copy.IsEqual(ds));

            // Saving drops what was deleted, disables users gone from AD and clears the change flags.
            sales.ChangeStatesEnum = ChangeStates.DeletedManually;
            // The group's only membership is marked too, so the file keeps neither the group nor
            // the membership.
            sales.GetGroupUserLookupRows().Single().ChangeStatesEnum = ChangeStates.DeletedManually;
            ann.ChangeStatesEnum = ChangeStates.DeletedFromAD;
            // The flags combine; after the round trip Bob is Unchanged again.
            bob.ChangeStatesEnum = ChangeStates.Added | ChangeStates.Modified;
            // The folder is a fresh GUID name that does not exist yet, so the Load below only
            // succeeds because Save created the file in it.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Initial.xml");
            ADGroupsAndUsersDSDALFile.Save(ds, file);
            var loaded = ADGroupsAndUsersDSDALFile.Load(file);
            Assert.Empty(loaded.CTCADGroup);
            Assert.Empty(loaded.GroupUserLookup);
            Assert.False(loaded.TELBEZOUser.FindByID(ann.ID).IsTELBEZOAccountEnabled);
            Assert.Equal(ChangeStates.Unchanged, loaded.TELBEZOUser.FindByID(bob.ID).ChangeStatesEnum);
            // A null system ID survives the file as null, so Bob stays unlinked.
            Assert.True(loaded.TELBEZOUser.FindByID(bob.ID).IsADSystemIDNull());

            // A missing file gives an empty snapshot of the AD-Sync settings; no other name is taken.
            Assert.Empty(ADGroupsAndUsersDSDALFile.Load(file + ".missing").TELBEZOUser);
            Assert.Throws<ArgumentOutOfRangeException>(() => new ADGroupsAndUsersDS().Initialize("s76"));
        }

        [Fact]
        public void Saving_drops_a_group_and_a_membership_added_since_the_last_save_and_gone_from_AD()
        {
            // Unlike the test above, these rows were never accepted, so they are new since the
            // last save.
            var ds = Snapshot(out var sales, out var ann, out var bob);
            // Rows added since the last save, already gone from AD: a group, and Bob's membership of Sales.
            ds.CTCADGroup.AddCTCADGroupRow(Guid.NewGuid(), (int)ChangeStates.DeletedFromAD, "S-1-5-21-1-2-3-1200", "S-1-5-21-1-2-3", "Design", "Design", "");
            ds.GroupUserLookup.AddGroupUserLookupRow(sales, bob, (int)ChangeStates.DeletedFromAD);

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Initial.xml");
            ADGroupsAndUsersDSDALFile.Save(ds, file);
            var loaded = ADGroupsAndUsersDSDALFile.Load(file);
            // Design is dropped and Sales kept; of the two memberships of Sales only Ann's
            // remains.
            Assert.Equal(new[] { "Sales" }, loaded.CTCADGroup.Select(g => g.DisplayName));
            Assert.Equal(ann.ID, loaded.GroupUserLookup.Single().UserID);
            // Users are not dropped here: both are kept.
            Assert.Equal(2, loaded.TELBEZOUser.Count);
        }

        [Fact]
        public void Settings_keep_the_unattended_password_encrypted_and_round_trip_through_their_file()
        {
            var settings = new ActiveDirectorySyncSettings();
            // The defaults: search the whole forest, keep logs 14 days, and an empty password when
            // none was set.
            Assert.True(settings.SearchAllDomainsInCurrentForest);
            Assert.Equal(14, settings.DeleteLogFilesOlderThanDays);
            Assert.Equal("", settings.GetUnattendedLoginUserDecryptedPassword());

            settings.UnattendedLoginUserEmailAddress = "sync@acme.example";
            settings.SetUnattendedLoginPassword("Pa55word");
            // Only the encrypted form is stored; GetUnattendedLoginUserDecryptedPassword gives
            // back the plain text.
            Assert.NotEqual("Pa55word", settings.UnattendedLoginEncryptedPassword);
            settings.LogDetailLevel = LogDetailLevel.High;
            settings.LogFilesFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            string file = Path.Combine(settings.LogFilesFolder, "ADSyncSettings.xml");
            ActiveDirectorySyncSettingsDALFile.Save(settings, file);
            var loaded = ActiveDirectorySyncSettingsDALFile.Load(file);
            Assert.Equal("sync@acme.example", loaded.UnattendedLoginUserEmailAddress);
            Assert.Equal("Pa55word", loaded.GetUnattendedLoginUserDecryptedPassword());
            Assert.Equal(LogDetailLevel.High, loaded.LogDetailLevel);
            // A missing settings file gives the defaults, where UIShowProcessingLogs is true.
            Assert.True(ActiveDirectorySyncSettingsDALFile.Load(file + ".missing").UIShowProcessingLogs);
            Assert.EndsWith("ADSyncSettings.xml", ActiveDirectorySyncSettingsDALFile.GetDefaultFileName());

            // The log name is the folder, then "Unattended_", then a name ending in .xlsx; with an
            // empty folder the result is an empty string.
            string logFile = loaded.GenerateLogFileName("Unattended", true);
            Assert.Equal(loaded.LogFilesFolder, Path.GetDirectoryName(logFile));
            Assert.StartsWith("Unattended_", Path.GetFileName(logFile));
            Assert.EndsWith(".xlsx", logFile);
            loaded.LogFilesFolder = "";
            Assert.Equal("", loaded.GenerateLogFileName("Unattended", false));
        }

        [Fact]
        public void The_engine_removes_new_rows_outright_flags_published_ones_and_unlinks_users()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new ActiveDirectorySyncBLL("s76", null));
            var bll = new ActiveDirectorySyncBLL(Key, new ActiveDirectorySyncSettings());
            // Collects the events the engine writes; the unlinking message is read from it at the
            // end.
            var log = new EventLoggingDSFunctions();

            // A group never published goes, with its memberships and the new users that were only in it.
            var ds = Snapshot(out var sales, out var ann, out var bob);
            // Design and Cid are new (Added), Cid belongs only to Design, and Ann, who is
            // published, is also put in Design.
            var design = ds.CTCADGroup.AddCTCADGroupRow(Guid.NewGuid(), (int)ChangeStates.Added, "S-1-5-21-1-2-3-1200", "S-1-5-21-1-2-3", "Design", "Design", "");
            var cid = ds.TELBEZOUser.AddTELBEZOUserRow(Guid.NewGuid(), (int)ChangeStates.Added, "S-1-5-21-1-2-3-1003", "S-1-5-21-1-2-3", "cid", "Cid Poe", "", "cid@acme.example", "Cid", "Poe", true, true);
            ds.GroupUserLookup.AddGroupUserLookupRow(design, cid, (int)ChangeStates.Added);
            ds.GroupUserLookup.AddGroupUserLookupRow(design, ann, (int)ChangeStates.Added);
            // Deleting the new group removes it, its memberships and Cid, who was in no other
            // group, but leaves Ann.
            bll.DeleteGroup(design, log);
            Assert.Null(ds.CTCADGroup.FindByADSystemID("S-1-5-21-1-2-3-1200"));
            Assert.Null(ds.TELBEZOUser.FindByEmailAddress("cid@acme.example"));
            Assert.NotNull(ds.TELBEZOUser.FindByEmailAddress("ann@acme.example"));

            // A published group or user is only marked as deleted by hand.
            bll.DeleteGroup(sales, log);
            // Sales was accepted in Snapshot, so it is kept and only flagged; Bob likewise.
            Assert.Equal(ChangeStates.DeletedManually, sales.ChangeStatesEnum);
            bll.DeleteUser(bob, log);
            Assert.Equal(ChangeStates.DeletedManually, bob.ChangeStatesEnum);

            // Unlinking clears the AD identity of a published user.
            bll.UnlinkUserRowFromAD(ann, log);
            Assert.False(ann.IsActiveDirectoryLinked);
            Assert.True(ann.IsADSamAccountNameNull());
            // HasFlag, because the unlink may set other flags beside Modified.
            Assert.True(ann.ChangeStatesEnum.HasFlag(ChangeStates.Modified));
            Assert.Contains(log.EventLoggingDS.Event.Rows.Cast<DataRow>(), r => ((string)r["Description"]).Contains("will be unlinked from Active Directory"));
        }

        /// <summary>
        /// Calls a private instance handler by name with a null sender and EventArgs.Empty; an
        /// exception in the handler reaches the test wrapped in a TargetInvocationException.
        /// </summary>
        private static void Click(object owner, string handler) =>
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new object[] { null, EventArgs.Empty });

        private sealed class Client : IADSynchronizerClient
        {
            public EventLoggingDS PublishChangesToTELBEZOAccounts(ADGroupsAndUsersDS adGroupsAndUsersDS, Guid telbezoUserID) => new EventLoggingDS();

            public bool TestTELBEZOAccountsLogin(string userID, string password, out Guid telbezoUserID, out string reasonFail)
            {
                telbezoUserID = Guid.NewGuid();
                reasonFail = userID == "sync@acme.example" && password == "Pa55word" ? null : "Wrong password";
                return reasonFail == null;
            }
        }

        [Fact]
        public void The_control_lists_the_snapshot_and_sends_the_test_notification()
        {
            var ds = Snapshot(out var sales, out var ann, out var bob);
            // Accepting again makes DisabledInAD Bob's saved state, so the control starts with no
            // changes.
            bob.ChangeStatesEnum = ChangeStates.DisabledInAD;
            ds.AcceptChanges();
            var settings = new ActiveDirectorySyncSettings { UnattendedLoginUserEmailAddress = "admin@acme.example", UIShowLegendOnStartup = true };
            using (var smtp = new SmtpStandIn())
            using (var form = new Form())
            {
                var control = new ctlADSynchronizer();
                form.Controls.Add(control);
                // Even with the control in a form, "s76" is rejected before anything is listed.
                Assert.Throws<ArgumentOutOfRangeException>(() => control.Initialize("s76", ds, settings, new Client(), Guid.Empty, true));
                control.Initialize(Key, ds, settings, new Client(), ann.ID, true);

                Assert.Equal(new[] { "Sales" }, control.lvSelectedGroups.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal(new[] { "Ann Lee", "Bob Roe" }, control.lvUsersLinkedToAD.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));
                // The user disabled in AD is shown with a pink background.
                Assert.Equal(System.Drawing.Color.Pink, control.lvUsersLinkedToAD.Items.Cast<ListViewItem>().Single(i => i.Text == "Bob Roe").BackColor);
                Assert.False(control.ChangesHaveBeenMade());
                // An edit made to the dataset after Initialize is seen by ChangesHaveBeenMade.
                ds.TELBEZOUser.FindByID(bob.ID).Description = "Left";
                Assert.True(control.ChangesHaveBeenMade());

                // The test notification: the control asks first, e-mails the (empty) log to the settings' user, then shows the log.
                typeof(ctlADSynchronizer).Assembly.GetType("TELBEZO.Account.ActiveDirectory.Common")
                    .GetField("m_EmailFunctions", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new EmailFunctions(smtp.Server));
                // Yes answers the control's question and OK closes the log report; the second
                // dialog shown is that report form.
                using (var dialogs = new Dialogs(DialogResult.Yes, DialogResult.OK))
                {
                    Click(control, "sendTestNotificationToolStripMenuItem_Click");
                    Assert.Equal(2, dialogs.Shown.Count);
                    Assert.Equal("frmEventLoggingDSReport", dialogs.Shown[1]);
                }

                // The mail goes to the settings' unattended login address, the only recipient.
                Assert.Equal(new[] { "admin@acme.example" }, smtp.Recipients);
                Assert.Contains("Subject: TELBEZO Account .NET - Active Directory - s40084", smtp.Messages.Single());
            }
        }

        [Fact]
        public void The_settings_dialog_edits_the_settings_and_tests_the_unattended_login()
        {
            var settings = new ActiveDirectorySyncSettings { LogFilesFolder = Path.GetTempPath() };
            settings.SetUnattendedLoginPassword("Pa55word");
            using (var dialog = new frmEditSettings(settings, new Client()))
            {
                dialog.Show();
                // The dialog shows the decrypted password, not the stored encrypted one.
                Assert.Equal("Pa55word", Dialogs.Field<TextBox>(dialog, "txtUnattendedLoginUserPassword").Text);
                Dialogs.Field<TextBox>(dialog, "txtUnattendedLoginUserEmailAddress").Text = "sync@acme.example";
                Dialogs.Field<CheckBox>(dialog, "cbxUIShowLegendOnStartup").Checked = true;
                // This radio button clears SearchAllDomainsInCurrentForest once OK applies the
                // settings.
                Dialogs.Field<RadioButton>(dialog, "rboSearchCurrentDomainOnly").Checked = true;

                // The unattended login's panel is hidden in this version of the dialog; its Test button's handler
                // still tries the login, as OK does before it applies the settings.
                using (var dialogs = new Dialogs(DialogResult.OK))
                {
                    // First the right password, then a wrong one: the first message reports
                    // success, the second carries the client's reason.
                    Click(dialog, "btnTestLogin_Click");
                    Dialogs.Field<TextBox>(dialog, "txtUnattendedLoginUserPassword").Text = "wrong";
                    Click(dialog, "btnTestLogin_Click");
                    Assert.Equal("We managed to login into TELBEZO using the settings you provided.", dialogs.Shown[0]);
                    Assert.Contains("Wrong password", dialogs.Shown[1]);
                }

                // OK tests the login again before applying, so the right password is put back
                // first.
                Dialogs.Field<TextBox>(dialog, "txtUnattendedLoginUserPassword").Text = "Pa55word";
                using (var dialogs = new Dialogs(DialogResult.OK))
                {
                    Dialogs.Field<Button>(dialog, "okButton").PerformClick();
                    // A successful login on OK shows no message box.
                    Assert.Empty(dialogs.Shown);
                }

                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }

            // The settings object passed to the dialog is changed in place once OK succeeds.
            Assert.Equal("sync@acme.example", settings.UnattendedLoginUserEmailAddress);
            Assert.Equal("Pa55word", settings.GetUnattendedLoginUserDecryptedPassword());
            Assert.True(settings.UIShowLegendOnStartup);
            Assert.False(settings.SearchAllDomainsInCurrentForest);
        }

        [Fact]
        public void The_settings_dialog_stays_open_and_applies_nothing_when_the_unattended_login_fails()
        {
            // The stored password is wrong, so the login that OK tries fails.
            var settings = new ActiveDirectorySyncSettings { LogFilesFolder = Path.GetTempPath(), UnattendedLoginUserEmailAddress = "sync@acme.example" };
            settings.SetUnattendedLoginPassword("wrong");
            using (var dialog = new frmEditSettings(settings, new Client()))
            {
                dialog.Show();
                Dialogs.Field<CheckBox>(dialog, "cbxUIShowLegendOnStartup").Checked = true;
                using (var dialogs = new Dialogs(DialogResult.OK))
                {
                    Dialogs.Field<Button>(dialog, "okButton").PerformClick();
                    // The failed login is the only dialog shown and carries the client's reason.
                    Assert.Contains("Wrong password", dialogs.Shown.Single());
                }

                // OK leaves DialogResult unset, so the dialog stays open.
                Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
            }

            // The checked box was not applied: a failed login leaves the settings as they were.
            Assert.False(settings.UIShowLegendOnStartup);
        }
    }
}
