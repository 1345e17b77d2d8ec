/*
 * Drives the Revit family tools window through its controls, as a user would. Each test gets its
 * own temp folder, points XDG_CONFIG_HOME into it and shows a fresh frmMain; Dispose closes the
 * window and restores the variable. A test writes its input files with FamilyFiles and fills text
 * boxes. It clicks buttons, reaching private ones by reflection through Dialogs.Field. Modal
 * dialogs are answered by a Dialogs instance, whose Shown list holds their texts. The test then
 * checks the grids, datasets, clipboard and files. The xUnit collection keeps these tests from
 * running in parallel with others that change the process environment.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RevitFamilyTools;
using Xunit;
using static Program.Tests.Dialogs;

namespace Program.Tests.FamilyTools
{
    /// <summary>
    /// The tools of the Revit family tools window, under Xvfb: the window is opened as the program opens it, the tools'
    /// buttons are clicked, and their dialogs answered, as a user would.
    /// </summary>
    [Collection("Process environment")]
    public class FamilyToolsTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can put the variable back; if it was unset this is null, and setting
        /// null removes the variable again.
        /// </summary>
        private readonly string _oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string _folder = FamilyFiles.NewFolder();
        private readonly frmMain _window;

        public FamilyToolsTests()
        {
            // Set before frmMain is built, so paths the window derives from XDG_CONFIG_HOME fall
            // under this test's folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_folder, "config"));
            _window = new frmMain();
            _window.Show();
        }

        public void Dispose()
        {
            _window.Close();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfig);
        }

        /// <summary>
        /// PerformClick raises Click only when the button can be selected, that is visible and
        /// enabled.
        /// </summary>
        private static void Click(Control owner, string button) => Field<Button>(owner, button).PerformClick();

        /// <summary>
        /// Brings a tool's tab to the front.
        /// </summary>
        private static T Tab<T>(T tool) where T : Control
        {
            ((TabControl)tool.Parent.Parent).SelectedTab = (TabPage)tool.Parent;
            // Returning the tool lets a test show the tab and take the control in one expression.
            return tool;
        }

        [Fact]
        public void The_detector_reads_the_Revit_version_of_each_family_and_logs_it()
        {
            string families = Path.Combine(_folder, "families");
            FamilyFiles.Family(Path.Combine(families, "Door.rfa"), "\0\u0004Worksharing: Not enabled\r\nFormat: 2021\r\nBuild: 20200826_1250(x64)\r\n");
            // In a subfolder, so it is expected to be found only once the search is recursive.
            FamilyFiles.Family(Path.Combine(families, "sub", "Window.rfa"), "Format: 2019\r\nBuild: 20180328_1600(x64)\r\n");
            // Not a compound file, so it should give the single parse message asserted below and
            // no row.
            File.WriteAllText(Path.Combine(families, "Broken.rfa"), "not a compound file");
            var detector = _window.FileVersionDetector;
            // The table is read again after each click, so later asserts see what each detection
            // left in it.
            var versions = Field<DataSet>(detector, "m_oFileVersionsDS").Tables[0];
            var detect = Field<Button>(detector, "btnDetectVersions");
            // Layout check: no other control of the detector may overlap the detect button.
            Assert.DoesNotContain(detector.Controls.Cast<Control>(), c => c != detect && c.Bounds.IntersectsWith(detect.Bounds));

            // With one answer, every dialog gets OK, since Dialogs clamps its index to the last
            // answer.
            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                detector.txtParentFolder.Text = families;
                Click(detector, "btnDetectVersions");
                // Single also proves that only Broken.rfa failed; the non-recursive run never
                // reached sub/Window.rfa.
                Assert.Contains("Unable to parse file version", dialogs.Shown.Single());
            }
            var door = versions.Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "Door.rfa", Path.Combine(families, "Door.rfa"), "2021", "08/26/2020 12:50 PM" }, door.ItemArray);

            Field<CheckBox>(detector, "chkRecursive").Checked = true;
            using (new Dialogs(DialogResult.OK))
            {
                Click(detector, "btnDetectVersions");
            }
            // Exactly two rows shows that the second run did not keep the first run's Door row
            // beside its own. They are sorted because scan order is not fixed.
            Assert.Equal(new[] { "2019", "2021" }, versions.Rows.Cast<DataRow>().Select(r => (string)r["Version"]).OrderBy(v => v));

            // Reload List reads the log of the last detection.
            versions.Clear();
            Click(detector, "btnRefresh");
            Assert.Equal(2, versions.Rows.Count);
            // Refresh could read the rows back only because this log file was written.
            Assert.True(File.Exists(TELBEZO.RET.Common.RevitFileVersion.FileVersionsLogXML));

            Click(detector, "btnCopyGridToClipboard");
            Assert.Contains("Window.rfa", Clipboard.GetText());

            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                // An empty path and a missing folder should each produce one message.
                detector.txtParentFolder.Text = "";
                Click(detector, "btnDetectVersions");
                detector.txtParentFolder.Text = Path.Combine(_folder, "missing");
                Click(detector, "btnDetectVersions");
                Assert.Equal(2, dialogs.Shown.Count);
                Assert.All(dialogs.Shown, m => Assert.StartsWith("Please select a valid folder", m));
            }
        }

        [Fact]
        public void Backup_copies_are_listed_and_deleted_after_two_confirmations()
        {
            string project = Path.Combine(_folder, "project");
            Directory.CreateDirectory(Path.Combine(project, "sub"));
            // The first three names are expected to be listed. Door.rfa has no number, and
            // Notes.001.txt has another extension, so both must survive.
            foreach (var name in new[] { "Door.001.rfa", "Model.012.rvt", "sub/Title.003.rte", "Door.rfa", "Notes.001.txt" })
            {
                File.WriteAllText(Path.Combine(project, name), "x");
            }
            var backups = Tab(_window.ClearBackups);
            // Setting the text alone fills the list; no button is clicked.
            backups.txtClearBackupsParentFolder.Text = project;
            Assert.Equal(new[] { "Door.001.rfa", "Model.012.rvt", "sub/Title.003.rte" }.Select(n => Path.Combine(project, n)), backups.clbRevitBackupFilesFound.Items.Cast<string>());
            Assert.Equal("Backup file(s) found:  3...", backups.lblRevitBackupFilesFound.Text);

            // Without recursion, sub/Title.003.rte drops out, which leaves 2.
            backups.chkClearBackupsRecursiveSearch.Checked = false;
            Assert.Equal(2, backups.clbRevitBackupFilesFound.Items.Count);
            backups.chkClearBackupsRecursiveSearch.Checked = true;

            backups.btnSelectAllRevitBackupFiles.PerformClick();
            // The first confirmation gets Yes and the second No, so nothing is deleted and all 3
            // stay listed.
            using (var dialogs = new Dialogs(DialogResult.Yes, DialogResult.No))
            {
                backups.btnDeleteSelectedBackupFiles.PerformClick();
                Assert.Equal(2, dialogs.Shown.Count);
            }
            Assert.Equal(3, backups.clbRevitBackupFilesFound.Items.Count);

            // Both confirmations get Yes this time.
            using (var dialogs = new Dialogs(DialogResult.Yes))
            {
                backups.btnDeleteSelectedBackupFiles.PerformClick();
                Assert.StartsWith("3 file(s) (01 MB) deleted.", dialogs.Shown.Last());
            }
            Assert.Empty(backups.clbRevitBackupFilesFound.Items);
            // GetFiles lists only the top folder, so this checks the two top-level files that must
            // remain.
            Assert.Equal(new[] { "Door.rfa", "Notes.001.txt" }, Directory.GetFiles(project).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void A_conflict_is_left_out_of_the_merge_then_the_merged_file_and_its_report_are_saved()
        {
            // Against TO, Fire Rating is new and Cost has the same GUID. Width has another GUID,
            // which makes it the one conflict.
            string from = FamilyFiles.SharedParameters(Path.Combine(_folder, "from.txt"), "Fire", "Fire Rating:33333333-3333-3333-3333-333333333333:TEXT",
                "Cost:22222222-2222-2222-2222-222222222222:NUMBER", "Width:44444444-4444-4444-4444-444444444444:LENGTH");
            string to = FamilyFiles.SharedParameters(Path.Combine(_folder, "to.txt"), "Identity", "Width:11111111-1111-1111-1111-111111111111:LENGTH", "Cost:22222222-2222-2222-2222-222222222222:NUMBER");
            var merge = Tab(_window.MergeSharedParameters);
            merge.txtFromSharedParams.Text = from;
            merge.txtToSharedParams.Text = to;
            // The buttons over the parameters to merge stand inside their panel.
            foreach (var button in new[] { merge.btnSelectAllParamsToMerge, merge.btnDeselectAllParamsToMerge, merge.btnInvertParamsToMerge })
            {
                // Each button must lie within its parent's client area.
                Assert.True(button.Parent.ClientRectangle.Contains(button.Bounds), button.Name);
            }

            // Loading fills the imported grid and the merge list, and proposes the FROM path as
            // the save target.
            merge.btnLoadFromParams.PerformClick();
            var imported = Field<ctlParametersGrid>(merge, "ctlParametersImported");
            Assert.Equal(3, imported.m_oParameters.Tables["Parameters"].Rows.Count);
            var toMerge = merge.dgvParamsToMerge.Rows.Cast<DataGridViewRow>();
            Assert.Equal(new object[] { "Fire Rating", "Cost", "Width" }, toMerge.Select(r => r.Cells[1].Value));
            Assert.Equal(from, merge.txtSaveTo.Text);

            merge.btnMergeAndPreview.PerformClick();
            var conflicts = Field<ctlParameterConflictsGrids>(merge, "ctlParameterConflicts1");
            Assert.Equal("Resolve Conflicts (1)", conflicts.Text);
            Assert.Equal("The same name has another GUID.", conflicts.m_oParameterConflicts.Tables[0].Rows[0]["ConflictDescription"]);
            // Save stays disabled while a conflict is open.
            Assert.False(merge.btnSave.Enabled);
            Field<Button>(conflicts, "btnCopyConflictsToClipboard").PerformClick();
            Assert.Contains("Width", Clipboard.GetText());

            // The FROM file's Width is left out of the merge.
            merge.btnDeselectAllParamsToMerge.PerformClick();
            // Deselecting all and then inverting selects all three, as the label shows.
            merge.btnInvertParamsToMerge.PerformClick();
            Assert.Equal("3", Field<Label>(merge, "lblFromParamsSelectedCount").Text);
            // Unchecks Width, the conflicting row, so the next merge has no conflicts and the
            // title loses its count.
            toMerge.Last().Cells[0].Value = false;
            merge.btnMergeAndPreview.PerformClick();
            Assert.Equal("Resolve Conflicts", conflicts.Text);
            Assert.True(merge.btnSave.Enabled);
            var groups = Field<ctlGroupsGrid>(merge, "ctlGroupsGrid1");
            // Fire comes from FROM and Identity from TO.
            Assert.Equal(new object[] { "Fire", "Identity" }, groups.m_oGroupsDS.Group.Rows.Cast<DataRow>().Select(r => r["Name"]).OrderBy(n => n));
            Field<TELBEZO.Util.CommonDialogs.ButtonFlatImageText>(groups, "btnCopyGroupsToClipboard").PerformClick();
            Assert.Contains("Fire", Clipboard.GetText());
            Field<Button>(imported, "btnCopyParamsToClipboard").PerformClick();
            Assert.Contains("Fire Rating", Clipboard.GetText());
            // A second merge starts from the sources again.
            merge.btnMergeAndPreview.PerformClick();

            merge.txtSaveTo.Text = Path.Combine(_folder, "merged.txt");
            Field<CheckBox>(merge, "chkGenerateReport").Checked = true;
            merge.btnSave.PerformClick();
            var saved = new TELBEZO.Revit.SharedParametersFileTools.SharedParameters { FileName = merge.txtSaveTo.Text };
            Assert.True(saved.LoadFromFile());
            // Fire Rating is added under Fire. Cost matches and keeps TO's group. Width keeps TO's
            // GUID, since FROM's Width was left out. This gives Added: 1 and Matched: 1.
            Assert.Equal(new[] { "Fire:Fire Rating:33333333-3333-3333-3333-333333333333", "Identity:Cost:22222222-2222-2222-2222-222222222222", "Identity:Width:11111111-1111-1111-1111-111111111111" },
                saved.Parameters.Select(p => p.Group + ":" + p.Name + ":" + p.GUID));
            string report = File.ReadAllText(ReportGenerator.ReportFile);
            Assert.Contains("Added: 1", report);
            Assert.Contains("Matched: 1", report);
        }

        [Fact]
        public void With_the_FROM_file_missing_the_open_models_name_is_suggested_as_a_text_file()
        {
            var merge = Tab(_window.MergeSharedParameters);
            merge.txtFromSharedParams.Text = Path.Combine(_folder, "missing.txt");
            merge.txtToSharedParams.Text = string.Empty;
            merge.txtSaveTo.Text = Path.Combine(_folder, "out", "old.txt");
            // A static global; the finally resets it so later tests do not see a current model.
            TELBEZO.Revit.Globals.RevitCurrentFamilyPathAndName = Path.Combine(_folder, "models", "Door.rfa");
            try
            {
                merge.btnLoadFromParams.PerformClick();
            }
            finally
            {
                TELBEZO.Revit.Globals.RevitCurrentFamilyPathAndName = null;
            }
            // Worked example: the folder out from old.txt is kept, and the name comes from
            // models/Door.rfa, which gives out/Door.txt.
            Assert.Equal(Path.Combine(_folder, "out", "Door.txt"), merge.txtSaveTo.Text);
        }

        [Fact]
        public void A_merge_after_the_TO_file_failed_to_load_merges_nothing()
        {
            string from = FamilyFiles.SharedParameters(Path.Combine(_folder, "from.txt"), "Fire", "Cost:22222222-2222-2222-2222-222222222222:NUMBER");
            string to = Path.Combine(_folder, "to.txt");
            // A lone GROUP line is not a shared parameters file this tool can load, so the TO load
            // is expected to fail.
            File.WriteAllText(to, "GROUP\r\n");
            var merge = Tab(_window.MergeSharedParameters);
            merge.txtFromSharedParams.Text = from;
            merge.txtToSharedParams.Text = to;
            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                merge.btnLoadFromParams.PerformClick();
                // Exactly one message, the TO load error; FROM loads without one.
                Assert.Equal(new[] { "There was a problem loading the TO Shared Parameters File..." }, dialogs.Shown);
            }

            merge.btnMergeAndPreview.PerformClick();
            // With TO not loaded, the merge yields no groups and Save stays disabled.
            Assert.Empty(Field<ctlGroupsGrid>(merge, "ctlGroupsGrid1").m_oGroupsDS.Group.Rows);
            Assert.False(merge.btnSave.Enabled);
        }
    }
}
