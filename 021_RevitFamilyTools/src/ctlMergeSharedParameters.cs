/*
 * Merges one Revit shared parameters file (FROM) into another (TO), previews the result and saves
 * it. The load button reads both files into SharedParameters objects and binds the FROM parameters
 * to a checkbox grid. The merge button copies the TO set through its text form, merges the FROM
 * set into that copy, shows the sorted groups and any conflicts, and rebuilds the report object.
 * Save is enabled only after a merge that found no conflicts, and editing either path or the
 * append option clears the merged flag. Initialize must run before use to restore the saved paths
 * and reset the results; SaveSettings copies the three paths back into Settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TELBEZO;
using TELBEZO.Reporting;
using TELBEZO.Revit;
using TELBEZO.Revit.SharedParametersFileTools;
using TELBEZO.Util.CommonDialogs;
using RevitFamilyTools.Properties;

namespace RevitFamilyTools
{
    internal partial class ctlMergeSharedParameters : UserControl
    {

        #region Member Variables

        /// <summary>
        /// Guards Initialize so that its body runs only on the first call; later calls return at
        /// once and keep the current session.
        /// </summary>
        private bool m_bInitialized;
        /// <summary>
        /// Background colour that the path text boxes go back to when their file exists; they turn
        /// salmon when it does not.
        /// </summary>
        private Color m_oDefaultControlColor;
        private IContainer components;

        internal Label lblFromSharedParams;
        internal Button btnSave;
        internal TextBox txtSaveTo;
        internal Button btnBrowseSaveTo;
        internal Label lblSaveTo;
        internal Button btnLoadFromParams;
        internal System.Windows.Forms.DataGridView dgvParamsToMerge;
        internal SplitContainer SplitContainer2;
        internal Button btnMergeAndPreview;
        internal Button btnInvertParamsToMerge;
        internal Button btnDeselectAllParamsToMerge;
        internal Button btnSelectAllParamsToMerge;
        internal Label lblParamsToMerge;
        internal SplitContainer SplitContainer3;
        internal SplitContainer SplitContainer1;
        internal Button btnBrowseToSharedParams;
        internal TextBox txtFromSharedParams;
        internal Label lblToSharedParams;
        internal Button btnBrowseFromSharedParams;
        internal TextBox txtToSharedParams;
        internal OpenFileDialog m_ofdBrowser;

        // This SharedParameters object contains all parameters from the
        // Shared Parameters file loaded from the Load field.
        internal SharedParameters m_oFromSharedParams = new SharedParameters();

        // This SharedParameter object contains all parameters from the
        // Shared Parameters file loaded from the Merge field.
        internal SharedParameters m_oToSharedParams = new SharedParameters();

        // This SharedParameters object conatins the merged PRE-CONFLICT RESOLUTION
        // shared parameters from m_oFromSharedParams and m_oToSharedParams...
        internal SharedParameters m_oMergedSharedParams = new SharedParameters();
        /// <summary>
        /// Conflicts from the last merge. The merge handler replaces this collection each time, and
        /// its Count decides whether Save is enabled, what the conflicts caption says and what the
        /// report text says.
        /// </summary>
        internal ParameterConflictCollection m_oParameterConflicts = new ParameterConflictCollection();
        /// <summary>
        /// Set true only by a merge with no conflicts. It is cleared by ClearResults, by edits to
        /// either path and by toggling the append option.
        /// </summary>
        internal bool m_oFromDataSuccessfullyMerged;
        private bool m_oParamsToMerge;
        /// <summary>
        /// Links the FROM parameter list to the merge grid; its CurrentItemChanged event triggers a
        /// recount of the ticked rows.
        /// </summary>
        internal BindingSource m_bsParamsToMerge = new BindingSource();

        /// <summary>
        /// Shows the number of ticked rows, or "None". It is visible only when the FROM file loaded
        /// with at least one parameter.
        /// </summary>
        private Label lblFromParamsSelectedCount;
        private Label lblFromParamsSelectedCountHeader;
        private DataGridViewCheckBoxColumn mergeDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn groupDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn dataTypeDataGridViewTextBoxColumn;
        /// <summary>
        /// When checked, the merge result is reloaded into a separate set that disallows duplicate
        /// entries, and only that set is displayed. Saving and the report still use
        /// m_oMergedSharedParams.
        /// </summary>
        private CheckBox chkAppendMerged;
        private ToolTip toolTip1;
        /// <summary>
        /// Conflicts grid; its Text carries the conflict count written by UpdatePostMergeCounts.
        /// </summary>
        private ctlParameterConflictsGrids ctlParameterConflicts1;
        private ctlParametersGrid ctlParametersImported;
        /// <summary>
        /// Shows the merged groups. The merge handler fills it and then expands every row.
        /// </summary>
        private ctlGroupsGrid ctlGroupsGrid1;
        /// <summary>
        /// When checked, a successful save raises the report launch request.
        /// </summary>
        private CheckBox chkGenerateReport;
        internal Button btnSwapFiles;
        /// <summary>
        /// Read in this control only by GenerateReport, which prints its state as Yes or No.
        /// </summary>
        private CheckBox chkSortSavedParams;

        #endregion

        /// <summary>
        /// Builds only the child controls; the paths and results are filled in later by Initialize.
        /// </summary>
        public ctlMergeSharedParameters()
        {
            this.InitializeComponent();  // This call is required by the Windows Form Designer.
        }

        #region MIMIC-STANDARD ADD-IN INITIALIZE AND SAVE SETTINGS

        /// <summary>
        /// Takes the TO path from the current Revit family when Globals has one, and otherwise from
        /// Settings. FROM and Save To always come from Settings. Then it clears any previous
        /// results.
        /// </summary>
        public void Initialize()
        {
            if (m_bInitialized)
                return;
            else
                m_bInitialized = true;

            // Read before the text boxes are filled below, because each Text assignment raises a
            // TextChanged handler that restores this colour.
            m_oDefaultControlColor = txtFromSharedParams.BackColor;

            // Initialize the controls...
            txtToSharedParams.Text = Globals.RevitCurrentFamilyPathAndName != null ? Globals.RevitCurrentFamilyPathAndName : Settings.Default.MergeSharedParameters_ToSharedParams;
            txtFromSharedParams.Text = Settings.Default.MergeSharedParameters_FromSharedParams;
            txtSaveTo.Text = Settings.Default.MergeSharedParameters_SaveTo;

            // Always start a new 'merge session' with the results cleared out...
            ClearResults();
        }

        /// <summary>
        /// Copies the three current paths into Settings.Default. No Save call is made on the
        /// settings here.
        /// </summary>
        public void SaveSettings()
        {
            Settings.Default.MergeSharedParameters_ToSharedParams = txtToSharedParams.Text;
            Settings.Default.MergeSharedParameters_FromSharedParams = txtFromSharedParams.Text;
            Settings.Default.MergeSharedParameters_SaveTo = txtSaveTo.Text;
        }

        #endregion

        #region MERGE HANDLER

        private void btnMergeAndPreview_Click(object sender, System.EventArgs e)
        {
            // Rebuild the merged shared params collection from the original
            // sources, otherwise the parameters from the TO file would be
            // included twice...
            // Start from an empty set so the rebuild depends only on the sources and not on
            // the previous attempt.
            m_oMergedSharedParams = new SharedParameters();

            // A FROM or TO file that failed to load (the load said so) leaves nothing to merge.
            if (m_oFromSharedParams == null || m_oToSharedParams == null)
                return;

            // Create combined collection...
            m_oMergedSharedParams.LoadFromText(m_oToSharedParams.SerializeToText());

            // Merge...
            m_oParameterConflicts = new ParameterConflictCollection();
            // The merge works on the copy rebuilt from the TO set's text rather than on
            // m_oToSharedParams itself. Any conflicts it finds go into the fresh collection, which
            // is passed by reference.
            m_oMergedSharedParams.Merge(m_oFromSharedParams, ref m_oParameterConflicts);

            // In append mode the merged text is loaded a second time into a set that rejects
            // duplicates, and that set is sorted and shown. m_oMergedSharedParams is left unsorted
            // in this branch.
            if (chkAppendMerged.Checked)
            {
                SharedParameters oToMerged = new SharedParameters();
                oToMerged.TELBEZOAllowDuplicateEntries = false;
                oToMerged.LoadFromText(m_oMergedSharedParams.SerializeToText());

                // Sorts the groups first and then the parameters inside each group, both
                // ascending.
                oToMerged.SortGroups(ListSortDirection.Ascending);
                oToMerged.SortGroupParameters(ListSortDirection.Ascending);

                this.ctlGroupsGrid1.DataSource = oToMerged.Groups;
            }
            else
            {
                m_oMergedSharedParams.SortGroups(ListSortDirection.Ascending);
                m_oMergedSharedParams.SortGroupParameters(ListSortDirection.Ascending);

                this.ctlGroupsGrid1.DataSource = m_oMergedSharedParams.Groups;
            }

            // Expands every group row so the merged parameters are visible without extra clicks.
            ctlGroupsGrid1.ExpandAllRows();

            // Each branch binds the conflicts grid, updates the caption, proposes a Save To path
            // and rebuilds the report; only the order of the calls differs.
            if (m_oParameterConflicts.Count == 0)
            {
                ctlParameterConflicts1.DataSource = m_oParameterConflicts;
                RebuildSaveToFileName();

                UpdatePostMergeCounts();
                GenerateReport();
            }
            else
            {
                ctlParameterConflicts1.DataSource = m_oParameterConflicts;
                UpdatePostMergeCounts();
                RebuildSaveToFileName();

                // We don't want to automatically save something we don't know about yet...

                GenerateReport();
            }

            // Save...
            if (m_oParameterConflicts.Count == 0)
            {
                // Saving is allowed only after a merge with no conflicts.
                btnSave.Enabled = true;
                m_oFromDataSuccessfullyMerged = true;
            }
            else
            {
                // While conflicts remain, saving is off.
                btnSave.Enabled = false;
                m_oFromDataSuccessfullyMerged = false;
            }
        }
        #endregion

        #region FROM CONTROLS
        /// <summary>
        /// Reuses the shared dialog, seeded with the current FROM name and folder. Only an OK
        /// result changes the text, and that change then runs txtFromSharedParams_TextChanged.
        /// </summary>
        private void btnBrowseFromSharedParams_Click(object sender, System.EventArgs e)
        {
            m_ofdBrowser.Title = "Browse for 'From' Shared Parameters File...";
            m_ofdBrowser.Filter = "Revit Shared Parameters Files (*.txt)|*.txt|All Files (*.*)|*.*";
            // All three browse buttons share m_ofdBrowser, so each one sets every property it
            // relies on before showing the dialog.
            m_ofdBrowser.FileName = System.IO.Path.GetFileName(txtFromSharedParams.Text);
            m_ofdBrowser.InitialDirectory = System.IO.Path.GetDirectoryName(txtFromSharedParams.Text);
            m_ofdBrowser.Multiselect = false;
            if (m_ofdBrowser.ShowDialog() == DialogResult.OK)
            {
                txtFromSharedParams.Text = m_ofdBrowser.FileName;
            }
        }


        private void txtFromSharedParams_TextChanged(object sender, System.EventArgs e)
        {
            // Any change to the FROM path makes the previous merge stale.
            m_oFromDataSuccessfullyMerged = false;

            // The length test runs first, so an empty path turns salmon without a file lookup.
            if (txtFromSharedParams.Text.Length > 0 && System.IO.File.Exists(txtFromSharedParams.Text))
                this.txtFromSharedParams.BackColor = m_oDefaultControlColor;
            else
                this.txtFromSharedParams.BackColor = Color.Salmon;
        }

        /// <summary>
        /// Toggling append changes what a merge would produce, so the last result no longer counts
        /// as merged. btnSave keeps its state until the next merge or ClearResults.
        /// </summary>
        private void chkAppendMerged_CheckedChanged(object sender, EventArgs e)
        {
            m_oFromDataSuccessfullyMerged = false;
        }
        #endregion

        #region TO CONTROLS

        /// <summary>
        /// Colours the TO box the same way as the FROM box, and the previous merge stops counting.
        /// </summary>
        private void txtToSharedParams_TextChanged(object sender, System.EventArgs e)
        {
            m_oFromDataSuccessfullyMerged = false;

            if (txtToSharedParams.Text.Length > 0 && System.IO.File.Exists(txtToSharedParams.Text))
                this.txtToSharedParams.BackColor = m_oDefaultControlColor;
            else
                this.txtToSharedParams.BackColor = Color.Salmon;
        }

        #endregion

        #region SAVE CONTROLS

        /// <summary>
        /// Writes m_oMergedSharedParams to the Save To path through the serializer, and a false
        /// return shows a warning. On success with the report option checked, it raises the launch
        /// request. The report was stored by GenerateReport during the last merge, so it reflects
        /// that merge.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            TELBEZOSharedParametersFileSerializer oSerializer = new TELBEZOSharedParametersFileSerializer();
            if (!oSerializer.SaveSharedParametersFileForMergeSharedParameters(txtSaveTo.Text, m_oMergedSharedParams))
            {
                MessageBoxEx.Show(
                    "There was a problem saving the Shared Parameters File...",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning,
                    TELBEZO.Util.CommonDialogs.MessageBoxExDefaultButton.Button1,
                    this.Handle);
            }
            else if (chkGenerateReport.Checked)
            {
                RevitFamilyTools.Reporting.ReportLaunchButtons.ReportLaunchRequested(this, null);
            }
        }

        #endregion

        #region SHARED PARAMETER LOCATION CONTROLS

        /// <summary>
        /// Same browse pattern as the FROM button, seeded from and writing back to the TO path.
        /// </summary>
        private void btnBrowseToSharedParams_Click(object sender, System.EventArgs e)
        {
            m_ofdBrowser.Title = "Browse for 'To' Shared Parameters File...";
            m_ofdBrowser.Filter = "Revit Shared Parameters Files (*.txt)|*.txt|All Files (*.*)|*.*";
            m_ofdBrowser.FileName = System.IO.Path.GetFileName(txtToSharedParams.Text);
            m_ofdBrowser.InitialDirectory = System.IO.Path.GetDirectoryName(txtToSharedParams.Text);
            m_ofdBrowser.Multiselect = false;
            if (m_ofdBrowser.ShowDialog() == DialogResult.OK)
            {
                txtToSharedParams.Text = m_ofdBrowser.FileName;
            }
        }

        /// <summary>
        /// Uses the shared open-file dialog titled "Save As", seeded with the current Save To name
        /// and folder; OK replaces the path.
        /// </summary>
        private void btnBrowseSaveTo_Click(object sender, System.EventArgs e)
        {
            m_ofdBrowser.Title = "Save As...";
            m_ofdBrowser.Filter = "Revit Shared Parameters Files (*.txt)|*.txt|All Files (*.*)|*.*";
            m_ofdBrowser.FileName = System.IO.Path.GetFileNameWithoutExtension(txtSaveTo.Text) + System.IO.Path.GetExtension(txtSaveTo.Text);
            m_ofdBrowser.InitialDirectory = System.IO.Path.GetDirectoryName(txtSaveTo.Text);
            m_ofdBrowser.Multiselect = false;
            if (m_ofdBrowser.ShowDialog() == DialogResult.OK)
            {
                txtSaveTo.Text = m_ofdBrowser.FileName;
            }
        }
        #endregion

        #region SHARED PARAMETER LOADING CONTROLS

        /// <summary>
        /// Replaces both sets with new objects, then loads each one whose path exists. A missing
        /// file leaves an empty set, so a later merge still runs with one side empty. A failed load
        /// shows a warning and sets that field to null, which makes the merge handler return early.
        /// </summary>
        private void btnLoadFromParams_Click(object sender, System.EventArgs e)
        {
            m_oFromSharedParams = new SharedParameters();
            m_oToSharedParams = new SharedParameters();

            // Load the FROM file....
            if (System.IO.File.Exists(txtFromSharedParams.Text))
            {
                m_oFromSharedParams.Clear();
                m_oFromSharedParams.FileName = txtFromSharedParams.Text;

                if (!m_oFromSharedParams.LoadFromFile())
                {
                    MessageBoxEx.Show(
                        "There was a problem loading the FROM Shared Parameters File...",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning,
                        TELBEZO.Util.CommonDialogs.MessageBoxExDefaultButton.Button1,
                        this.Handle
                        );

                    m_oFromSharedParams = null;
                }
                else
                {
                    // Both the read-only list and the merge grid show this same Parameters
                    // collection.
                    this.ctlParametersImported.DataSource = m_oFromSharedParams.Parameters;
                    // The parameters to merge: their Merge flags decide what the merge takes.
                    m_bsParamsToMerge.DataSource = m_oFromSharedParams.Parameters;
                    this.dgvParamsToMerge.DataSource = m_bsParamsToMerge;
                }
            }

            // Load the TO file....
            if (System.IO.File.Exists(txtToSharedParams.Text))
            {
                m_oToSharedParams.Clear();
                m_oToSharedParams.FileName = txtToSharedParams.Text;
                if (!m_oToSharedParams.LoadFromFile())
                {
                    MessageBoxEx.Show(
                        "There was a problem loading the TO Shared Parameters File...",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning,
                        TELBEZO.Util.CommonDialogs.MessageBoxExDefaultButton.Button1,
                        this.Handle
                        );

                    m_oToSharedParams = null;
                }
            }


            // A null or empty FROM set hides both count labels.
            lblFromParamsSelectedCountHeader.Visible = lblFromParamsSelectedCount.Visible = (m_oFromSharedParams != null && m_oFromSharedParams.Parameters.Count > 0);
            UpdateSelectedParamsCount();

            // Proposes an output path from the FROM file; it does nothing when the FROM load
            // failed.
            RebuildSaveToFileName();
        }

        #endregion

        #region PARAMETERS TO MERGE CONTROLS

        /// <summary>
        /// Only clicks in the checkbox column lead to a recount; clicks in other cells are ignored.
        /// </summary>
        private void dgvParamsToMerge_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == mergeDataGridViewCheckBoxColumn.Index)
            {
                UpdateSelectedParamsCount();
            }
        }

        /// <summary>
        /// Ticks every row's merge cell, found by column name, and then recounts.
        /// </summary>
        private void btnSelectAllParamsToMerge_Click(object sender, System.EventArgs e)
        {
            foreach (DataGridViewRow oRow in this.dgvParamsToMerge.Rows)
                oRow.Cells["mergeDataGridViewCheckBoxColumn"].Value = true;

            UpdateSelectedParamsCount();
        }

        /// <summary>
        /// Unticks every row's merge cell and recounts, which leaves the label at "None".
        /// </summary>
        private void btnDeselectAllParamsToMerge_Click(object sender, System.EventArgs e)
        {
            foreach (DataGridViewRow oRow in this.dgvParamsToMerge.Rows)
                oRow.Cells["mergeDataGridViewCheckBoxColumn"].Value = false;

            UpdateSelectedParamsCount();
        }

        /// <summary>
        /// Convert.ToBoolean turns a null cell value into false, so a box that was never set
        /// becomes ticked.
        /// </summary>
        private void btnInvertParamsToMerge_Click(object sender, System.EventArgs e)
        {
            foreach (DataGridViewRow oRow in this.dgvParamsToMerge.Rows)
            {
                bool checkedValue = Convert.ToBoolean(oRow.Cells[mergeDataGridViewCheckBoxColumn.Index].Value);
                oRow.Cells[mergeDataGridViewCheckBoxColumn.Index].Value = !checkedValue;
            }

            UpdateSelectedParamsCount();
        }

        /// <summary>
        /// Swaps only the two path texts. Each assignment raises its TextChanged handler, which
        /// recolours the box and clears the merged flag. The loaded sets keep their old roles until
        /// Load is clicked again.
        /// </summary>
        private void btnSwapFiles_Click(object sender, System.EventArgs e)
        {
            string sFromFilePath = txtFromSharedParams.Text;
            string sToFilePath = txtToSharedParams.Text;

            txtFromSharedParams.Text = sToFilePath;
            txtToSharedParams.Text = sFromFilePath;
        }

        /// <summary>
        /// Recounts whenever the bound current item changes.
        /// </summary>
        private void m_bsParamsToMerge_CurrentItemChanged(object sender, System.EventArgs e)
        {
            UpdateSelectedParamsCount();
        }
        #endregion

        #region OTHER PROPERTIES AND FUNCTIONS

        /// <summary>
        /// Resets the merge view: it unbinds the merge grid, unlinks the groups grid from its FROM
        /// set, starts an empty merged set, unbinds the conflicts grid and disables Save.
        /// m_oParameterConflicts itself is not replaced, so the caption reflects whatever
        /// collection is current.
        /// </summary>
        private void ClearResults()
        {
            this.lblFromParamsSelectedCount.Visible =
                this.lblFromParamsSelectedCountHeader.Visible = false;

            this.dgvParamsToMerge.DataSource = null;

            ctlGroupsGrid1.Link_From_ShareParameters = null;
            m_oMergedSharedParams = new SharedParameters();

            ctlParameterConflicts1.DataSource = null;

            this.m_oFromDataSuccessfullyMerged = false;
            this.btnSave.Enabled = false;

            UpdatePostMergeCounts();
            // With the grid unbound there are no rows, so the count label reads "None".
            UpdateSelectedParamsCount();
        }

        /// <summary>
        /// Counts the rows whose merge cell converts to true. For example, 3 ticked rows out of 10
        /// shows "3", and none ticked shows "None".
        /// </summary>
        private void UpdateSelectedParamsCount()
        {
            int iCount = 0;
            foreach (DataGridViewRow oRow in this.dgvParamsToMerge.Rows)
            {
                if (Convert.ToBoolean(oRow.Cells["mergeDataGridViewCheckBoxColumn"].Value))
                    iCount += 1;
            }

            lblFromParamsSelectedCount.Text = (iCount > 0 ? iCount.ToString() : "None");
        }

        /// <summary>
        /// For example, 2 conflicts sets the caption to "Resolve Conflicts (2)", and 0 conflicts
        /// sets it to plain "Resolve Conflicts".
        /// </summary>
        private void UpdatePostMergeCounts()
        {
            if (m_oParameterConflicts.Count > 0)
            {
                ctlParameterConflicts1.Text = "Resolve Conflicts (" + m_oParameterConflicts.Count.ToString() + ")";
            }
            else
            {
                ctlParameterConflicts1.Text = "Resolve Conflicts";
            }

        }

        /// <summary>
        /// Proposes the Save To path. A FROM set without a file name first takes the FROM text. If
        /// that name points to no file on disk, the path is built from the prior Save To folder and
        /// the current Revit file name. Otherwise, including when the name is empty, Save To
        /// becomes the FROM path itself.
        /// </summary>
        private void RebuildSaveToFileName()
        {
            if (m_oFromSharedParams == null)
                return;

            // Build the new Save To file name...
            if (!m_oFromSharedParams.HasFileName)
                m_oFromSharedParams.FileName = txtFromSharedParams.Text;

            if (m_oFromSharedParams.FileName.Length > 0 && !(System.IO.File.Exists(m_oFromSharedParams.FileName)))
            {
                // Keep the old filepath and attempt to extract the filename so the user
                // will always have something to work with in the Save To box, be default...
                // default to the filename in the .rvt or .rfa as a last resort...
                string sPriorPath = txtSaveTo.Text;
                // This first form keeps the Revit file's own extension; it stands only when no
                // family path is set.
                txtSaveTo.Text = TELBEZOStringUtils.ExtractPathWithoutFileName(sPriorPath) + TELBEZOStringUtils.ExtractFileNameWithoutExtension(Globals.RevitCurrentFamilyPathAndName) + TELBEZOStringUtils.ExtractFileExtension(Globals.RevitCurrentFamilyPathAndName);
                // The name of an open .rvt or .rfa gets a .txt extension, so the suggested output
                // is a text shared parameters file. For example, "X.rvt" becomes "<prior folder>X.txt".
                if (!string.IsNullOrEmpty(Globals.RevitCurrentFamilyPathAndName))
                {
                    txtSaveTo.Text = TELBEZOStringUtils.ExtractPathWithoutFileName(sPriorPath) + TELBEZOStringUtils.ExtractFileNameWithoutExtension(Globals.RevitCurrentFamilyPathAndName) + ".txt";
                }
            }
            else
            {
                txtSaveTo.Text = m_oFromSharedParams.FileName;
            }
        }

        /// <summary>
        /// Builds the report sections in order: Settings, merge totals, one frame for each
        /// ParameterMergeMode value, and a conflicts frame. The text boxes and checkboxes are read
        /// at call time, so the report shows the paths as they were when the merge ran.
        /// </summary>
        private void GenerateReport()
        {
            System.Collections.Generic.List<TELBEZOReportSectionDataBase> oSections = new System.Collections.Generic.List<TELBEZOReportSectionDataBase>();

            TELBEZOReportSectionDataFrame oSection1 = new TELBEZOReportSectionDataFrame();
            oSection1.FrameTitle = "Settings";

            TELBEZOReportTableRow oRow1 = new TELBEZOReportTableRow();
            oRow1.ReportTableColumns.Add(new TELBEZOReportTableColumn("Load From:", txtFromSharedParams.Text, System.Drawing.Color.White));
            oRow1.ReportTableColumns.Add(new TELBEZOReportTableColumn("Save To:", txtSaveTo.Text, System.Drawing.Color.White));
            oRow1.ReportTableColumns.Add(new TELBEZOReportTableColumn("Merge To:", txtToSharedParams.Text, System.Drawing.Color.White));

            TELBEZOReportTableRow oRow2 = new TELBEZOReportTableRow();
            string sOptions = null;
            sOptions = "Sort All Shared Parameters Groups and Parameters: ";
            oRow2.ReportTableColumns.Add(new TELBEZOReportTableColumn(sOptions, chkSortSavedParams.Checked ? "Yes" : "No", System.Drawing.Color.White));
            oRow2.CellSpans = new int[] {
                1,2
            };

            TELBEZOReportTableRow oRow3 = new TELBEZOReportTableRow();
            sOptions = "Append Shared Parameters to create merged output: ";
            oRow3.ReportTableColumns.Add(new TELBEZOReportTableColumn(sOptions, chkAppendMerged.Checked ? "Yes" : "No", System.Drawing.Color.White));
            oRow3.CellSpans = new int[] {
                1,2
            };

            // Rows are added in the order 1, 3, 2, so the append option appears above the sort
            // option.
            oSection1.ReportDataRows.Add(oRow1);
            oSection1.ReportDataRows.Add(oRow3);
            oSection1.ReportDataRows.Add(oRow2);
            oSections.Add(oSection1);

            TELBEZOReportSectionDataFrame oSection2 = new TELBEZOReportSectionDataFrame();
            oSection2.FrameTitle = "Select Shared Parameters Merge Results";
            TELBEZOReportTableRow oRow11 = new TELBEZOReportTableRow();
            // The total comes from m_oMergedSharedParams, not from the duplicate-free copy that
            // append mode shows in the grid.
            oRow11.ReportTableColumns.Add(new TELBEZOReportTableColumn("Total Merged Shared Parameters:", m_oMergedSharedParams.Parameters.Count.ToString(), System.Drawing.Color.White));
            oRow11.ReportTableColumns.Add(new TELBEZOReportTableColumn("Total Parameters Conflicts:", m_oParameterConflicts.Count.ToString(), System.Drawing.Color.White));
            oRow11.CellSpans = new int[] {
                1,2
            };

            string sConflicts1 = null;
            // The conflict line uses the same count as the row above, so both always agree.
            if (m_oParameterConflicts.Count > 0)
                sConflicts1 = "Conflicts selected for resolution [" + m_oParameterConflicts.Count.ToString() + " conflicts in current from file merge].";
            else
                sConflicts1 = "No conflicts to resolve.  For example: Parameter ‘Testing1’ defined differently in the four fi les you are trying to merge.";

            TELBEZOReportTableRow oRow12 = new TELBEZOReportTableRow();
            oRow12.ReportTableColumns.Add(new TELBEZOReportTableColumn(sConflicts1, "", System.Drawing.Color.White));
            oRow12.CellSpans = new int[] {
                1,1
            };

            oSection2.ReportDataRows.Add(oRow11);
            oSection2.ReportDataRows.Add(oRow12);
            oSections.Add(oSection2);


            string sEntryType = null;
            // Adds one frame for every enum value, even a value that has no parameters; its title
            // then ends in ": 0".
            foreach (ParameterMergeMode edm in Enum.GetValues(typeof(ParameterMergeMode)))
            {
                TELBEZOReportSectionDataFrame oSection = new TELBEZOReportSectionDataFrame();
                sEntryType = edm.ToString();
                oSection.FrameTitle = sEntryType + ": " + m_oMergedSharedParams.GetParametersOfMergeType(edm).Count.ToString();
                // Each merged parameter of this mode becomes one row showing its name, group and
                // data type.
                foreach (TELBEZOSharedParameter oParam in m_oMergedSharedParams.GetParametersOfMergeType(edm))
                {
                    TELBEZOReportTableRow oRow = new TELBEZOReportTableRow();
                    oRow.ReportTableColumns.Add(new TELBEZOReportTableColumn("Name:", oParam.Name, System.Drawing.Color.White));
                    oRow.ReportTableColumns.Add(new TELBEZOReportTableColumn("Parameter Group:", oParam.Group, System.Drawing.Color.White));
                    oRow.ReportTableColumns.Add(new TELBEZOReportTableColumn("Data Type:", oParam.DataType, System.Drawing.Color.White));
                    oSection.ReportDataRows.Add(oRow);
                }

                oSections.Add(oSection);
            }

            // The frame's title carries the actual conflict count, while its two rows hold fixed
            // text.
            TELBEZOReportSectionDataFrame oSection3 = new TELBEZOReportSectionDataFrame();
            sEntryType = "Resolve Conflicts Tab";
            oSection3.FrameTitle = sEntryType + ": " + m_oParameterConflicts.Count;
            TELBEZOReportTableRow oRow21 = new TELBEZOReportTableRow();
            oRow21.ReportTableColumns.Add(new TELBEZOReportTableColumn("Name:", "Type:", System.Drawing.Color.White));
            oSection3.ReportDataRows.Add(oRow21);

            TELBEZOReportTableRow oRow22 = new TELBEZOReportTableRow();
            oRow22.ReportTableColumns.Add(new TELBEZOReportTableColumn("Name", "Conflicts that should not happen:", System.Drawing.Color.White));
            oSection3.ReportDataRows.Add(oRow22);

            oSections.Add(oSection3);


            // Replaces any earlier report, so the launch after a save shows the latest merge.
            ReportGenerator.RevitFamilyToolsReport = new TELBEZOReport(oSections);
        }
        #endregion
    }
}
