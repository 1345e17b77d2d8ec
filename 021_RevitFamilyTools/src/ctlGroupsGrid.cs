/*
 * Shows shared-parameter groups in a read-only grid sorted by name. SetGroupsData binds the given
 * data set's Group table view through a binding source to the grid's Name and ID columns, and it
 * relies on the constructor having created that source. A button copies the grid to the clipboard
 * and reports the click to analytics.
 */
namespace RevitFamilyTools
{
    using TELBEZO;
    using TELBEZO.Analytics.Client;
    using TELBEZO.Analytics.Shared;
    using TELBEZO.Revit.SharedParametersFileTools;
    using TELBEZO.Util.CommonDialogs;
    using TELBEZO.Util.DebugTools;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    internal partial class ctlGroupsGrid : UserControl
    {
        private IContainer components = null;
        internal BindingSource m_bsGroups;
        internal SharedParametersFileDS m_oGroupsDS;
        private ButtonFlatImageText btnCopyGroupsToClipboard;
        internal RoundedLabel lblGroupsHeader;
        internal TELBEZO.Util.CommonDialogs.DataGridView dgvGroups;
        private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn iDDataGridViewTextBoxColumn;

        public ctlGroupsGrid()
        {
            this.InitializeComponent();
            this.dgvGroups.AddDoubleValueOnAutoSizeColumns(this.dgvGroups.RowHeadersDefaultCellStyle.Font);
        }

        private void btnCopyGroupsToClipboard_Click(object sender, EventArgs e)
        {
            Utility.CopyToClipboard(this.dgvGroups, true);
            AppGoogleAnalyticsSingleton.Instance.Helper.SendAction(new MeasurementProtocolHelper.AnalyticsAction(MeasurementProtocolHelper.AnalyzeElement.tlbrGroups, MeasurementProtocolHelper.AnalyzeVerb.Click));
        }

        public void SetGroupsData(SharedParametersFileDS Groups)
        {
            this.m_oGroupsDS = Groups;
            DataView defaultView = this.m_oGroupsDS.Group.DefaultView;
            // Sorting the table's shared default view also reorders any other binding to that same
            // view.
            defaultView.Sort = "Name";
            this.m_bsGroups.DataSource = defaultView;
            // An empty filter shows every row, clearing any earlier filter.
            this.m_bsGroups.Filter = "";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle style = new DataGridViewCellStyle();
            DataGridViewCellStyle style2 = new DataGridViewCellStyle();
            this.m_bsGroups = new BindingSource(this.components);
            this.m_oGroupsDS = new SharedParametersFileDS();
            this.btnCopyGroupsToClipboard = new ButtonFlatImageText();
            this.lblGroupsHeader = new RoundedLabel();
            this.dgvGroups = new TELBEZO.Util.CommonDialogs.DataGridView();
            this.nameDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.iDDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)this.m_bsGroups).BeginInit();
            ((ISupportInitialize)this.m_oGroupsDS).BeginInit();
            ((ISupportInitialize)this.dgvGroups).BeginInit();
            base.SuspendLayout();
            this.m_oGroupsDS.DataSetName = "TELBEZO_REVIT_Params_Groups";
            this.m_oGroupsDS.Locale = new CultureInfo("en-US");
            this.m_oGroupsDS.Namespace = "HSFGlobal";
            this.m_oGroupsDS.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            this.btnCopyGroupsToClipboard.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            this.btnCopyGroupsToClipboard.Location = new System.Drawing.Point(3, 0);
            this.btnCopyGroupsToClipboard.Name = "btnCopyGroupsToClipboard";
            this.btnCopyGroupsToClipboard.Size = new Size(0xc9, 0x1d);
            this.btnCopyGroupsToClipboard.TabIndex = 0;
            this.btnCopyGroupsToClipboard.Click += new EventHandler(this.btnCopyGroupsToClipboard_Click);
            this.lblGroupsHeader.AutoSizeHeight = 1;
            this.lblGroupsHeader.AutoSizeWidth = 1;
            this.lblGroupsHeader.BackgroundGradientBottom = SystemColors.Control;
            this.lblGroupsHeader.BackgroundGradientTop = Color.FromArgb(0xe3, 0xe7, 0xef);
            this.lblGroupsHeader.BorderColor = Color.FromArgb(0x5f, 0x91, 0xb5);
            this.lblGroupsHeader.BorderRounding = 3;
            this.lblGroupsHeader.ForeColor = Color.FromArgb(0, 0, 0xd3);
            this.lblGroupsHeader.Location = new System.Drawing.Point(390, 3);
            this.lblGroupsHeader.Name = "lblGroupsHeader";
            this.lblGroupsHeader.Size = new Size(0x4e, 0x16);
            this.lblGroupsHeader.TabIndex = 12;
            this.lblGroupsHeader.Text = "Groups:";
            this.lblGroupsHeader.TextAlignment = StringAlignment.Near;
            this.dgvGroups.AutoGenerateColumns = false;
            style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            style.BackColor = Color.FromArgb(0x1d, 0x6d, 200);
            style.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            style.ForeColor = SystemColors.Control;
            style.Padding = new Padding(4, 0, 4, 0);
            style.SelectionForeColor = Color.LightSkyBlue;
            this.dgvGroups.ColumnHeadersDefaultCellStyle = style;
            this.dgvGroups.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvGroups.Columns.AddRange(new DataGridViewColumn[] { this.nameDataGridViewTextBoxColumn1, this.iDDataGridViewTextBoxColumn });
            // A read-only grid has no new-row line; Mono shows one unless it is turned off.
            this.dgvGroups.AllowUserToAddRows = false;
            this.dgvGroups.DataSource = this.m_bsGroups;
            DataGridViewCellStyle style3 = new DataGridViewCellStyle();
            style3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            style3.BackColor = SystemColors.Window;
            style3.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            style3.ForeColor = SystemColors.ControlText;
            style3.Padding = new Padding(4, 0, 4, 0);
            style3.SelectionBackColor = Color.FromArgb(0xe8, 0xeb, 0xfa);
            style3.SelectionForeColor = SystemColors.Highlight;
            this.dgvGroups.DefaultCellStyle = style3;
            this.dgvGroups.HelpTextAlwaysVisible = false;
            this.dgvGroups.Location = new System.Drawing.Point(390, 0x20);
            this.dgvGroups.Name = "dgvGroups";
            this.dgvGroups.ReadOnly = true;
            style2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            style2.BackColor = SystemColors.Control;
            style2.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            style2.ForeColor = SystemColors.Highlight;
            style2.Padding = new Padding(4, 0, 4, 0);
            style2.SelectionForeColor = Color.LightSkyBlue;
            this.dgvGroups.RowHeadersDefaultCellStyle = style2;
            this.dgvGroups.RowHeadersVisible = false;
            this.dgvGroups.RowTemplate.DefaultCellStyle.Padding = new Padding(4, 5, 4, 5);
            this.dgvGroups.SelectedRowBackColor = Color.FromArgb(0xc7, 0xd2, 0xe3);
            this.dgvGroups.SelectedRowForeColor = Color.DarkBlue;
            this.dgvGroups.Size = new Size(0x1bc, 0x1b1);
            this.dgvGroups.TabIndex = 14;
            this.dgvGroups.TextAlwaysVisible = false;
            this.dgvGroups.TextVisible = false;
            this.dgvGroups.TitleFont = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.dgvGroups.VertTextAlign = 1;
            this.nameDataGridViewTextBoxColumn1.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn1.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn1.Name = "nameDataGridViewTextBoxColumn1";
            this.nameDataGridViewTextBoxColumn1.ReadOnly = true;
            this.nameDataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.nameDataGridViewTextBoxColumn1.Width = 400;
            this.iDDataGridViewTextBoxColumn.DataPropertyName = "ID";
            this.iDDataGridViewTextBoxColumn.HeaderText = "ID";
            this.iDDataGridViewTextBoxColumn.Name = "iDDataGridViewTextBoxColumn";
            this.iDDataGridViewTextBoxColumn.ReadOnly = true;
            this.iDDataGridViewTextBoxColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.iDDataGridViewTextBoxColumn.Width = 0x2d;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.dgvGroups);
            base.Controls.Add(this.lblGroupsHeader);
            base.Controls.Add(this.btnCopyGroupsToClipboard);
            base.Name = "ctlGroupsGrid";
            base.Size = new Size(730, 0x212);
            ((ISupportInitialize)this.m_bsGroups).EndInit();
            ((ISupportInitialize)this.m_oGroupsDS).EndInit();
            ((ISupportInitialize)this.dgvGroups).EndInit();
            base.ResumeLayout(false);
        }
    }
}
