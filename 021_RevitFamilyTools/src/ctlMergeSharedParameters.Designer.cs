using System.Drawing;
using System.Windows.Forms;

namespace RevitFamilyTools
{
    internal partial class ctlMergeSharedParameters
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The file boxes and buttons at the top; below them the parameters to merge and the FROM file's parameters
        /// (left), the merged groups and the conflicts (right).
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new ToolTip(this.components);
            this.m_ofdBrowser = new OpenFileDialog();
            var top = new Panel { Dock = DockStyle.Top, Height = 150 };

            this.lblFromSharedParams = new Label { Text = "From:", Location = new Point(3, 9), AutoSize = true };
            this.txtFromSharedParams = new TextBox { Location = new Point(70, 6), Width = 600 };
            this.btnBrowseFromSharedParams = new Button { Text = "...", Location = new Point(676, 4), Width = 32 };
            this.lblToSharedParams = new Label { Text = "To:", Location = new Point(3, 37), AutoSize = true };
            this.txtToSharedParams = new TextBox { Location = new Point(70, 34), Width = 600 };
            this.btnBrowseToSharedParams = new Button { Text = "...", Location = new Point(676, 32), Width = 32 };
            this.btnSwapFiles = new Button { Text = "Swap", Location = new Point(714, 18), Width = 60 };
            this.btnLoadFromParams = new Button { Text = "Load", Location = new Point(70, 62), Width = 90 };
            this.chkAppendMerged = new CheckBox { Text = "Append", Location = new Point(170, 65), AutoSize = true };
            this.chkSortSavedParams = new CheckBox { Text = "Sort saved parameters", Location = new Point(260, 65), AutoSize = true };
            this.btnMergeAndPreview = new Button { Text = "Merge and Preview", Location = new Point(460, 62), Width = 150 };
            this.lblSaveTo = new Label { Text = "Save To:", Location = new Point(3, 97), AutoSize = true };
            this.txtSaveTo = new TextBox { Location = new Point(70, 94), Width = 600 };
            this.btnBrowseSaveTo = new Button { Text = "...", Location = new Point(676, 92), Width = 32 };
            this.btnSave = new Button { Text = "Save", Location = new Point(70, 120), Width = 90, Enabled = false };
            this.chkGenerateReport = new CheckBox { Text = "Generate report", Location = new Point(170, 123), AutoSize = true };
            top.Controls.AddRange(new Control[] { lblFromSharedParams, txtFromSharedParams, btnBrowseFromSharedParams, lblToSharedParams, txtToSharedParams,
                btnBrowseToSharedParams, btnSwapFiles, btnLoadFromParams, chkAppendMerged, chkSortSavedParams, btnMergeAndPreview, lblSaveTo, txtSaveTo,
                btnBrowseSaveTo, btnSave, chkGenerateReport });
            this.toolTip1.SetToolTip(this.chkAppendMerged, "Append the merged parameters, without duplicate entries");

            this.lblParamsToMerge = new Label { Text = "Parameters to merge:", Location = new Point(3, 6), AutoSize = true };
            this.lblFromParamsSelectedCountHeader = new Label { Text = "Selected:", Location = new Point(150, 6), AutoSize = true };
            this.lblFromParamsSelectedCount = new Label { Text = "None", Location = new Point(210, 6), AutoSize = true };
            this.btnSelectAllParamsToMerge = new Button { Text = "Select All", Location = new Point(260, 1), Width = 80 };
            this.btnDeselectAllParamsToMerge = new Button { Text = "Deselect All", Location = new Point(345, 1), Width = 80 };
            this.btnInvertParamsToMerge = new Button { Text = "Invert", Location = new Point(430, 1), Width = 60 };
            this.mergeDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn { Name = "mergeDataGridViewCheckBoxColumn", DataPropertyName = "Merge", HeaderText = "Merge" };
            this.nameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn { DataPropertyName = "Name", HeaderText = "Name", ReadOnly = true };
            this.groupDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn { DataPropertyName = "Group", HeaderText = "Group", ReadOnly = true };
            this.dataTypeDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn { DataPropertyName = "DataType", HeaderText = "Data Type", ReadOnly = true };
            this.dgvParamsToMerge = new System.Windows.Forms.DataGridView
            {
                Location = new Point(3, 30),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            };
            this.dgvParamsToMerge.Columns.AddRange(new DataGridViewColumn[] { mergeDataGridViewCheckBoxColumn, nameDataGridViewTextBoxColumn, groupDataGridViewTextBoxColumn, dataTypeDataGridViewTextBoxColumn });
            this.dgvParamsToMerge.DataSource = this.m_bsParamsToMerge;
            this.ctlParametersImported = new ctlParametersGrid { Dock = DockStyle.Fill };
            this.ctlGroupsGrid1 = new ctlGroupsGrid { Dock = DockStyle.Fill };
            this.ctlParameterConflicts1 = new ctlParameterConflictsGrids { Dock = DockStyle.Fill, Text = "Resolve Conflicts" };

            this.SplitContainer1 = new SplitContainer { Dock = DockStyle.Fill };
            this.SplitContainer2 = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            this.SplitContainer3 = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            this.SplitContainer2.Panel1.Controls.AddRange(new Control[] { lblParamsToMerge, lblFromParamsSelectedCountHeader, lblFromParamsSelectedCount,
                btnSelectAllParamsToMerge, btnDeselectAllParamsToMerge, btnInvertParamsToMerge, dgvParamsToMerge });
            this.SplitContainer2.Panel2.Controls.Add(this.ctlParametersImported);
            this.SplitContainer3.Panel1.Controls.Add(this.ctlGroupsGrid1);
            this.SplitContainer3.Panel2.Controls.Add(this.ctlParameterConflicts1);
            this.SplitContainer1.Panel1.Controls.Add(this.SplitContainer2);
            this.SplitContainer1.Panel2.Controls.Add(this.SplitContainer3);

            this.btnBrowseFromSharedParams.Click += btnBrowseFromSharedParams_Click;
            this.btnBrowseToSharedParams.Click += btnBrowseToSharedParams_Click;
            this.btnBrowseSaveTo.Click += btnBrowseSaveTo_Click;
            this.btnSwapFiles.Click += btnSwapFiles_Click;
            this.btnLoadFromParams.Click += btnLoadFromParams_Click;
            this.btnMergeAndPreview.Click += btnMergeAndPreview_Click;
            this.btnSave.Click += btnSave_Click;
            this.btnSelectAllParamsToMerge.Click += btnSelectAllParamsToMerge_Click;
            this.btnDeselectAllParamsToMerge.Click += btnDeselectAllParamsToMerge_Click;
            this.btnInvertParamsToMerge.Click += btnInvertParamsToMerge_Click;
            this.txtFromSharedParams.TextChanged += txtFromSharedParams_TextChanged;
            this.txtToSharedParams.TextChanged += txtToSharedParams_TextChanged;
            this.chkAppendMerged.CheckedChanged += chkAppendMerged_CheckedChanged;
            this.dgvParamsToMerge.CellContentClick += dgvParamsToMerge_CellContentClick;
            this.m_bsParamsToMerge.CurrentItemChanged += m_bsParamsToMerge_CurrentItemChanged;

            this.Controls.Add(this.SplitContainer1);
            this.Controls.Add(top);
            this.Name = "ctlMergeSharedParameters";
            this.Size = new Size(980, 640);
        }
    }
}
