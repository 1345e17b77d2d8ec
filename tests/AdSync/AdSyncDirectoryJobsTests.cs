/*
 * Each test writes its own XML forest to a temp file and points the directory environment variable
 * at it, so the control's directory queries are answered from that file; Dispose restores the
 * variable and deletes the file. A test builds an ADGroupsAndUsersDS with helper rows, hosts a
 * ctlADSynchronizer on a Form, and runs its private handlers by reflection. The dialogs the
 * control opens are answered by Dialogs handlers chosen by form type name. Results are flattened
 * into sorted strings with the domain SIDs shortened, so a whole table can be compared in one
 * assertion. The collection attribute keeps these tests from running in parallel with others in
 * the same collection that change the process environment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TELBEZO.Account.ActiveDirectory;
using TELBEZO.Util.LoggingTools;
using Xunit;

namespace Program.Tests.AdSync
{
    /// <summary>
    /// The AD sync library's (001) directory jobs through its control, over a forest that the test writes: the refresh
    /// from AD, adding groups (browsed or searched for) and users (searched for), and a group's members.
    /// </summary>
    [Collection("Process environment")]
    public class AdSyncDirectoryJobsTests : IDisposable
    {
        /// <summary>
        /// These match the sid attributes of the forest's two domains; a user or group SID is the
        /// domain SID, a dash and the rid, e.g. Corp + "-1102".
        /// </summary>
        private const string Corp = "S-1-5-21-10-20-30", Emea = "S-1-5-21-40-50-60";
        /// <summary>
        /// The row-adding methods take the state as an int.
        /// </summary>
        private const int Unchanged = (int)ChangeStates.Unchanged;
        /// <summary>
        /// Sales Team holds one user directly and the Managers group, which holds a disabled user
        /// and a user of the other domain, so expanding Sales Team reaches three users across both
        /// domains. Rids 1104 and 1105 are in no group, and rids 1190, 1198 and 1199 do not exist.
        /// </summary>
        private const string Forest = @"<forest currentDomain='corp.example'>
  <domain dns='corp.example' netbios='CORP' sid='S-1-5-21-10-20-30'><domainController name='dc1.corp.example' />
    <organizationalUnit name='Sales'>
      <group name='Sales Team' rid='1100' sAMAccountName='SalesTeam' displayName='Sales Team' description='Everyone in sales'>
        <member>CORP\alee</member><member>CN=Managers,OU=Sales,DC=corp,DC=example</member></group>
      <group name='Managers' rid='1101'><member>EMEA\dnovak</member><member>CORP\bking</member></group>
      <user name='Ann Lee' rid='1102' sAMAccountName='alee' givenName='Ann' sn='Lee' displayName='Ann Lee' mail='ann@corp.example' />
      <user name='Bob King' rid='1103' sAMAccountName='bking' displayName='Bob King' mail='bob@corp.example' disabled='true' />
      <user name='Cid Poe' rid='1104' sAMAccountName='cpoe' displayName='Cid Poe' mail='cid@corp.example' />
      <user name='Eve Ray' rid='1105' sAMAccountName='eray' displayName='Eve Ray' mail='eve@corp.example' />
    </organizationalUnit>
  </domain>
  <domain dns='emea.corp.example' netbios='EMEA' sid='S-1-5-21-40-50-60'><domainController name='dc1.emea.corp.example' />
    <group name='EMEA Staff' rid='2000' sAMAccountName='EmeaStaff' description='Staff in Europe'><member>EMEA\dnovak</member></group>
    <user name='Dana Novak' rid='2100' sAMAccountName='dnovak' displayName='Dana Novak' mail='dana@emea.corp.example' />
  </domain>
</forest>";

        /// <summary>
        /// Every test gets a new instance, so each run writes its own file.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "ad-" + Guid.NewGuid().ToString("N") + ".xml");
        /// <summary>
        /// Captured before the constructor overwrites the variable, so Dispose can put back the old
        /// value, including null when it was unset.
        /// </summary>
        private readonly string previous = Environment.GetEnvironmentVariable("TELBEZO_AD_DIRECTORY");

        public AdSyncDirectoryJobsTests()
        {
            File.WriteAllText(file, Forest);
            Environment.SetEnvironmentVariable("TELBEZO_AD_DIRECTORY", file);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TELBEZO_AD_DIRECTORY", previous);
            File.Delete(file);
        }

        /// <summary>
        /// Any use of this client throws NotSupportedException, so a test that reached publishing
        /// or login checking would fail.
        /// </summary>
        private sealed class Client : IADSynchronizerClient
        {
            public EventLoggingDS PublishChangesToTELBEZOAccounts(ADGroupsAndUsersDS ds, Guid userID) => throw new NotSupportedException();

            public bool TestTELBEZOAccountsLogin(string userID, string password, out Guid id, out string reason) => throw new NotSupportedException();
        }

        /// <summary>
        /// The control is placed on the form before Initialize. The default settings hide progress
        /// dialogs and processing logs and let users disabled in AD be added.
        /// </summary>
        private static ctlADSynchronizer Control(Form form, ADGroupsAndUsersDS ds, ActiveDirectorySyncSettings settings = null)
        {
            var control = new ctlADSynchronizer();
            form.Controls.Add(control);
            control.Initialize("AD-Sync", ds, settings ?? new ActiveDirectorySyncSettings { ShowProgressDialogs = false, UIShowProcessingLogs = false, AddUsersDisabledInActiveDirectory = true }, new Client(), Guid.Empty, true);
            return control;
        }

        /// <summary>
        /// GetMethod returns null for an unknown name, making Invoke throw NullReferenceException.
        /// An exception inside the handler arrives wrapped in TargetInvocationException.
        /// </summary>
        private static void Call(object owner, string method, params object[] args) =>
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);

        /// <summary>
        /// Forms of any other type pass through untouched, which is how a handler only acts on the
        /// dialog it expects.
        /// </summary>
        private static Action<Form> On(string type, Action<Form> act) => f => { if (f.GetType().Name == type) act(f); };

        /// <summary>
        /// Copying the items to an array lets a handler index them or select several.
        /// </summary>
        private static ListViewItem[] Items(object owner, string listView) => Dialogs.Field<ListView>(owner, listView).Items.Cast<ListViewItem>().ToArray();

        private static string[] Sorted(IEnumerable<string> texts) => texts.OrderBy(t => t).ToArray();

        private static string[] Texts(ListView listView) => Sorted(listView.Items.Cast<ListViewItem>().Select(i => i.Text));

        /// <summary>
        /// Rows made here are in the Corp domain and start Unchanged, as if already known before
        /// the test.
        /// </summary>
        private static ADGroupsAndUsersDS.CTCADGroupRow Group(ADGroupsAndUsersDS ds, string rid, string sam, string name, string description = "") =>
            ds.CTCADGroup.AddCTCADGroupRow(Guid.NewGuid(), Unchanged, Corp + "-" + rid, Corp, sam, name, description);

        /// <summary>
        /// A null SID leaves the row unlinked and without a domain SID. The address is built from
        /// the name so that Name can recover it.
        /// </summary>
        private static ADGroupsAndUsersDS.TELBEZOUserRow User(ADGroupsAndUsersDS ds, string name, string sid = null, string sam = null) =>
            ds.TELBEZOUser.AddTELBEZOUserRow(Guid.NewGuid(), Unchanged, sid, sid == null ? null : Corp, sam, name, "", name + "@corp.example", "", "", true, false);

        /// <summary>
        /// Join("ann", "S-1-5-21-10-20-30-1102") gives "ann C-1102".
        /// </summary>
        private static string Join(params object[] values) => string.Join(" ", values).Replace(Corp, "C").Replace(Emea, "E");

        private static string Name(ADGroupsAndUsersDS.TELBEZOUserRow user) => user.EmailAddress.Split('@')[0];

        // A user's name, change flags, AD link (account, SID, domain's SID) and " off" when disabled.
        private static string[] Users(ADGroupsAndUsersDS ds) => Sorted(ds.TELBEZOUser.Select(u => Join(Name(u), u.ChangeStatesEnum,
            u.IsActiveDirectoryLinked ? Join(u.ADSamAccountName, u.ADSystemID, u.ADDomainSystemID) : "-") + (u.IsTELBEZOAccountEnabled ? "" : " off")));

        /// <summary>
        /// The state enum prints combined flags as their names joined by ", ", e.g. "Unchanged,
        /// Modified".
        /// </summary>
        private static string[] Groups(ADGroupsAndUsersDS ds) =>
            Sorted(ds.CTCADGroup.Select(g => Join(g.DisplayName, g.ChangeStatesEnum, g.ADSamAccountName, g.ADSystemID, g.ADDomainSystemID, g.Description)));

        private static string[] Members(ADGroupsAndUsersDS ds) => Sorted(ds.GroupUserLookup.Select(l => Join(l.CTCADGroupRow.DisplayName, Name(l.TELBEZOUserRow), l.ChangeStatesEnum)));

        [Fact]
        public void Refreshing_from_AD_finds_users_by_SID_account_or_e_mail_and_groups_members_and_flags_changes()
        {
            // The same scenario runs on fresh data, first with auto-linking and both auto-disable
            // options on, then with all three off.
            foreach (bool auto in new[] { true, false })
            {
                var ds = new ADGroupsAndUsersDS();
                var sales = Group(ds, "1100", "SalesTeam", "Sales Team", "Sales");
                var old = Group(ds, "1190", "OldTeam", "Old Team", "Old");
                var ann = User(ds, "ann", Corp + "-1102", "alee");
                User(ds, "cid", Corp + "-1199", "cpoe"); // the account was made again
                User(ds, "gus", Corp + "-1198", "gus");
                User(ds, "bob", Corp + "-1103", "bking");
                var eve = User(ds, "eve");
                // Before the refresh, Sales Team holds a linked and an unlinked user, and the
                // group missing from AD holds the linked one.
                ds.GroupUserLookup.AddGroupUserLookupRow(sales, ann, Unchanged);
                ds.GroupUserLookup.AddGroupUserLookupRow(sales, eve, Unchanged);
                ds.GroupUserLookup.AddGroupUserLookupRow(old, ann, Unchanged);
                var settings = new ActiveDirectorySyncSettings { ShowProgressDialogs = false, AutoLinkTELBEZOAccountsToUnlinkedADUsers = auto };
                settings.AutoDisableTELBEZOUserWhenADUserIsDeleted = settings.AutoDisableTELBEZOUserWhenADUserIsDisabled = auto;
                using (var form = new Form())
                using (var dialogs = new Dialogs(DialogResult.OK))
                {
                    var control = Control(form, ds, settings);
                    // These settings leave the processing log shown, so the refresh ends with the
                    // report form, and its log must hold no errors.
                    Assert.Equal(0, control.UpdateFromActiveDirectory(false).GetEventCount(SeverityLevel.Error));
                    Assert.Equal(new[] { "frmEventLoggingDSReport" }, dialogs.Shown);
                    Assert.Contains("Dana Novak", Texts(control.lvUsersLinkedToAD));
                }

                // Ann by SID, Cid by account name, Eve by e-mail (auto-linking), Dana of the other domain through the
                // nested group; Gus is gone from AD and Bob disabled there.
                string bob = auto ? ChangeStates.DisabledInAD.ToString() : "Unchanged";
                // Rid 1199 is matched through account cpoe and its SID rewritten to 1104. The
                // unlinked "eve" row is linked by address only when auto-linking is on. The "gus"
                // row's rid is missing, so it is flagged only with auto-disable. Rid 2100 is added
                // through the nested Managers group.
                Assert.Equal(new[]
                {
                    "ann Unchanged, Modified alee C-1102 C", "bob " + bob + " bking C-1103 C", "cid Unchanged, Modified cpoe C-1104 C", "dana Added dnovak E-2100 E",
                    auto ? "eve Unchanged, Modified eray C-1105 C" : "eve Unchanged -", auto ? "gus DeletedFromAD -" : "gus Unchanged -",
                }, Users(ds));
                // The first and last names come from the AD givenName and sn attributes.
                Assert.Equal("Ann Lee", ann.FirstName + " " + ann.LastName);
                // The refreshed group takes its description from AD; the group missing from AD
                // keeps its own.
                Assert.Equal(new[] { "Old Team DeletedFromAD OldTeam C-1190 C Old", "Sales Team Unchanged, Modified SalesTeam C-1100 C Everyone in sales" }, Groups(ds));
                // The disabled and other-domain users join Sales Team through Managers. Once "eve"
                // is linked and not a member in AD, her membership is flagged DeletedFromAD;
                // unlinked, it is left alone.
                Assert.Equal(new[] { "Old Team ann DeletedFromAD", "Sales Team ann Unchanged", "Sales Team bob Added", "Sales Team dana Added", "Sales Team eve Unchanged" + (auto ? ", DeletedFromAD" : "") }, Members(ds));
            }
        }

        [Fact]
        public void Groups_browsed_in_the_tree_or_searched_for_are_added_with_their_members()
        {
            var ds = new ADGroupsAndUsersDS();
            // The search form picks the second domain, searches for names starting with "EMEA" and
            // selects the first hit, which must be EMEA Staff.
            var search = On("frmSearchADGroups", s =>
            {
                Dialogs.Field<ComboBox>(s, "cmbDomains").SelectedIndex = 1;
                Dialogs.Field<TextBox>(s, "txtSearchBy").Text = "EMEA*";
                Call(s, "cmdSearch_Click", null, EventArgs.Empty);
                Items(s, "lvGroups")[0].Selected = true;
            });
            // The browse handler opens the search form itself, with its own nested Dialogs, so
            // both groups arrive through the one browser dialog.
            var browse = On("frmActiveDirectoryBrowser", f =>
            {
                // The domain's node (from rootDSE), then its OU Sales, whose groups are listed; then the search.
                var tree = Dialogs.Field<TreeView>(f, "treeViewAD");
                Call(f, "treeViewAD_AfterSelect", tree, new TreeViewEventArgs(tree.Nodes[0]));
                Call(f, "treeViewAD_AfterSelect", tree, new TreeViewEventArgs(tree.Nodes[0].Nodes[0]));
                Items(f, "ChildListView").Single(i => i.Text == "CN=Sales Team,OU=Sales,DC=corp,DC=example").Selected = true;
                Call(f, "btnAdd_Click", null, EventArgs.Empty);
                // The nested Dialogs answers only the search form and is disposed before the
                // browser closes.
                using (new Dialogs(search, DialogResult.OK))
                {
                    Call(f, "btnSearch_Click", null, EventArgs.Empty);
                }
            });
            using (var form = new Form())
            using (var dialogs = new Dialogs(browse, DialogResult.OK))
            {
                var control = Control(form, ds);
                Call(control, "btnAddADGroup_Click", null, EventArgs.Empty);
                // Only the browser is listed, because the search form was answered by the nested
                // Dialogs.
                Assert.Equal(new[] { "frmActiveDirectoryBrowser" }, dialogs.Shown);
                Assert.Equal(new[] { "EMEA Staff", "Sales Team" }, Texts(control.lvSelectedGroups));
            }

            // Both groups arrive Added, with descriptions and domain SIDs from AD.
            Assert.Equal(new[] { "EMEA Staff Added EmeaStaff E-2000 E Staff in Europe", "Sales Team Added SalesTeam C-1100 C Everyone in sales" }, Groups(ds));
            // The disabled AD user is added with the account switched off, since the default
            // settings allow adding users disabled in AD.
            Assert.Equal(new[] { "ann Added alee C-1102 C", "bob Added bking C-1103 C off", "dana Added dnovak E-2100 E" }, Users(ds));
            // The other-domain user is a member of both groups but appears as a single user row.
            Assert.Equal(new[] { "EMEA Staff dana Added", "Sales Team ann Added", "Sales Team bob Added", "Sales Team dana Added" }, Members(ds));
        }

        [Fact]
        public void Users_searched_for_are_added_linked_unless_an_unlinked_user_has_the_address()
        {
            var ds = new ADGroupsAndUsersDS();
            User(ds, "eve");
            var search = On("frmSearchADUsers", f =>
            {
                // "*@corp.example" matches the four users of the first domain but not the address
                // under emea.corp.example.
                Dialogs.Field<ComboBox>(f, "cmbSearchBy").SelectedIndex = 2;
                Dialogs.Field<TextBox>(f, "txtSearchBy").Text = "*@corp.example";
                Call(f, "cmdSearch_Click", null, EventArgs.Empty);
                // Every hit except rid 1104 is selected, including rid 1105, whose address is that
                // of the existing unlinked row.
                Array.ForEach(Items(f, "lvUsers"), i => i.Selected = i.Text != "Cid Poe");
            });
            using (var form = new Form())
            using (var dialogs = new Dialogs(search, DialogResult.OK))
            {
                var control = Control(form, ds);
                Call(control, "btnAddADUser_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "frmSearchADUsers" }, dialogs.Shown);
                // The existing unlinked row shows under its own name, not the AD display name.
                Assert.Equal(new[] { "Ann Lee", "Bob King", "eve" }, Texts(control.lvUsersLinkedToAD));
            }

            // Cid was listed but not selected; Eve's address is an unlinked user's, and auto-linking is off.
            Assert.Equal(new[] { "ann Added alee C-1102 C", "bob Added bking C-1103 C off", "eve Unchanged -" }, Users(ds));
        }

        [Fact]
        public void Removing_a_new_group_or_user_or_unlinking_a_new_user_drops_its_memberships_and_the_next_refresh_succeeds()
        {
            var ds = new ADGroupsAndUsersDS();
            var sales = Group(ds, "1100", "SalesTeam", "Sales Team");
            // Managers is new (Added) while Sales Team is already known, so only Managers can be
            // dropped together with its memberships.
            var managers = ds.CTCADGroup.AddCTCADGroupRow(Guid.NewGuid(), (int)ChangeStates.Added, Corp + "-1101", Corp, "Managers", "Managers", "");
            var ann = User(ds, "ann", Corp + "-1102", "alee");
            var cid = User(ds, "cid", Corp + "-1104", "cpoe");
            var eve = User(ds, "eve", Corp + "-1105", "eray");
            var bob = User(ds, "bob", Corp + "-1103", "bking");
            // The users of rids 1104, 1105 and 1103 are new; rid 1102 is already known.
            cid.ChangeStatesEnum = eve.ChangeStatesEnum = bob.ChangeStatesEnum = ChangeStates.Added;
            ds.GroupUserLookup.AddGroupUserLookupRow(sales, ann, Unchanged);
            ds.GroupUserLookup.AddGroupUserLookupRow(sales, eve, Unchanged);
            ds.GroupUserLookup.AddGroupUserLookupRow(sales, bob, Unchanged);
            ds.GroupUserLookup.AddGroupUserLookupRow(managers, ann, Unchanged);
            ds.GroupUserLookup.AddGroupUserLookupRow(managers, cid, Unchanged);
            using (var form = new Form())
            using (var dialogs = new Dialogs(DialogResult.Yes))
            {
                var control = Control(form, ds);
                form.Show(); // the lists' selection needs their window
                control.lvSelectedGroups.Items.Cast<ListViewItem>().Single(i => i.Tag == managers).Selected = true;
                // Removing the new Managers group drops both of its memberships.
                Call(control, "btnRemoveGroup_Click", null, EventArgs.Empty);
                control.lvUsersLinkedToAD.Items.Cast<ListViewItem>().Single(i => i.Text == "eve").Selected = true;
                // Removing the new "eve" user drops her Sales Team membership.
                Call(control, "btnRemoveUser_Click", null, EventArgs.Empty);
                control.lvUsersLinkedToAD.Items.Cast<ListViewItem>().Single(i => i.Text == "bob").Selected = true;
                // Unlinking the new "bob" user drops his membership and takes him off the linked
                // list.
                Call(control, "btnUnlinkUser_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "ann" }, Texts(control.lvUsersLinkedToAD));
                // Only the membership of the known group and known user is left.
                Assert.Equal(new[] { Join(sales.ID, ann.ID) }, ds.GroupUserLookup.Select(l => Join(l.GroupID, l.UserID)));

                // The default settings hide the processing log, so the refresh adds no report form
                // and only the three confirmations are counted. The refresh adds back through AD
                // the disabled user and the other-domain user.
                Assert.Equal(0, control.UpdateFromActiveDirectory(false).GetEventCount(SeverityLevel.Error));
                Assert.Equal(3, dialogs.Shown.Count); // the three confirmations
            }

            Assert.Equal(new[] { "Sales Team ann Unchanged", "Sales Team bob Added", "Sales Team dana Added" }, Members(ds));
        }

        [Fact]
        public void A_groups_members_are_listed_with_those_of_nested_groups_in_any_domain()
        {
            var ds = new ADGroupsAndUsersDS();
            Group(ds, "1100", "SalesTeam", "Sales Team");
            string[] members = null;
            using (var form = new Form())
            using (var dialogs = new Dialogs(On("frmShowUsers", f => members = Items(f, "lstUserDetails").Select(i => i.Text + " " + i.SubItems[1].Text + " " + i.SubItems[2].Text).ToArray()), DialogResult.OK))
            {
                var control = Control(form, ds);
                form.Show(); // the list's selection needs its window
                control.lvSelectedGroups.Items[0].Selected = true;
                // The double click only opens the members form for the selected group, so
                // selection must happen first.
                Call(control, "lvSelectedGroups_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
                Assert.Equal(new[] { "frmShowUsers" }, dialogs.Shown);
            }

            // Expanding Sales Team yields its direct member plus both members of Managers, one of
            // them from the other domain.
            Assert.Equal(new[] { "Ann Lee alee ann@corp.example", "Bob King bking bob@corp.example", "Dana Novak dnovak dana@emea.corp.example" }, Sorted(members));
        }

        [Fact]
        public void A_group_gone_from_AD_shows_no_members_and_with_no_forest_the_refresh_changes_nothing()
        {
            var ds = new ADGroupsAndUsersDS();
            var gone = Group(ds, "1190", "OldTeam", "Old Team");
            using (var form = new Form())
            {
                var control = Control(form, ds);
                using (var dialogs = new Dialogs(DialogResult.OK))
                {
                    // Rid 1190 is not in the forest, so a warning is shown instead of the members
                    // form.
                    Call(control, "ShowGroupMembers", gone);
                    Assert.Equal(new[] { "s39078" }, dialogs.Shown); // the warning that the group is not in AD
                }

                // With the variable cleared no forest is found, so the refresh fails at once.
                Environment.SetEnvironmentVariable("TELBEZO_AD_DIRECTORY", null);
                using (var dialogs = new Dialogs(DialogResult.OK))
                {
                    // The log must hold exactly one row, the error about the missing forest.
                    var log = control.UpdateFromActiveDirectory(false).Event.Rows.Cast<System.Data.DataRow>();
                    Assert.Contains("forest in which this computer exists could not be found", (string)log.Single()["Description"]);
                    Assert.Equal(new[] { "frmEventLoggingDSReport" }, dialogs.Shown);
                }

                // The failed refresh neither flags the group missing from AD nor reports any
                // change.
                Assert.Equal(ChangeStates.Unchanged, gone.ChangeStatesEnum);
                Assert.False(control.ChangesHaveBeenMade());
            }
        }
    }
}
