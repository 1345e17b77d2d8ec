namespace RevitFamilyTools
{
    partial class ctlMergeSharedParameters
    {
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        //-----------------------------------------------------------------------
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblFromSharedParams = new System.Windows.Forms.Label();
            this.txtFromSharedParams = new System.Windows.Forms.TextBox();
            this.btnBrowseFromSharedParams = new System.Windows.Forms.Button();
            this.lblToSharedParams = new System.Windows.Forms.Label();
            this.txtToSharedParams = new System.Windows.Forms.TextBox();
            this.btnBrowseToSharedParams = new System.Windows.Forms.Button();
            this.btnSwapFiles = new System.Windows.Forms.Button();
            this.btnLoadFromParams = new System.Windows.Forms.Button();
            this.chkAppendMerged = new System.Windows.Forms.CheckBox();
            this.chkSortSavedParams = new System.Windows.Forms.CheckBox();
            this.btnMergeAndPreview = new System.Windows.Forms.Button();
            this.lblSaveTo = new System.Windows.Forms.Label();
            this.txtSaveTo = new System.Windows.Forms.TextBox();
            this.btnBrowseSaveTo = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.chkGenerateReport = new System.Windows.Forms.CheckBox();
            this.SplitContainer1 = new System.Windows.Forms.SplitContainer();
            this.SplitContainer2 = new System.Windows.Forms.SplitContainer();
            this.lblParamsToMerge = new System.Windows.Forms.Label();
            this.lblFromParamsSelectedCountHeader = new System.Windows.Forms.Label();
            this.lblFromParamsSelectedCount = new System.Windows.Forms.Label();
            this.btnSelectAllParamsToMerge = new System.Windows.Forms.Button();
            this.btnDeselectAllParamsToMerge = new System.Windows.Forms.Button();
            this.btnInvertParamsToMerge = new System.Windows.Forms.Button();
            this.dgvParamsToMerge = new System.Windows.Forms.DataGridView();
            this.mergeDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ctlParametersImported = new RevitFamilyTools.ctlParametersGrid();
            this.SplitContainer3 = new System.Windows.Forms.SplitContainer();
            this.ctlGroupsGrid1 = new RevitFamilyTools.ctlGroupsGrid();
            this.ctlParameterConflicts1 = new RevitFamilyTools.ctlParameterConflictsGrids();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_ofdBrowser = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer1)).BeginInit();
            this.SplitContainer1.Panel1.SuspendLayout();
            this.SplitContainer1.Panel2.SuspendLayout();
            this.SplitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer2)).BeginInit();
            this.SplitContainer2.Panel1.SuspendLayout();
            this.SplitContainer2.Panel2.SuspendLayout();
            this.SplitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParamsToMerge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bsParamsToMerge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer3)).BeginInit();
            this.SplitContainer3.Panel1.SuspendLayout();
            this.SplitContainer3.Panel2.SuspendLayout();
            this.SplitContainer3.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFromSharedParams
            // 
            this.lblFromSharedParams.AutoSize = true;
            this.lblFromSharedParams.Location = new System.Drawing.Point(3, 9);
            this.lblFromSharedParams.Name = "lblFromSharedParams";
            this.lblFromSharedParams.Size = new System.Drawing.Size(44, 17);
            this.lblFromSharedParams.TabIndex = 0;
            this.lblFromSharedParams.Text = "From:";
            // 
            // txtFromSharedParams
            // 
            this.txtFromSharedParams.Location = new System.Drawing.Point(70, 6);
            this.txtFromSharedParams.Name = "txtFromSharedParams";
            this.txtFromSharedParams.Size = new System.Drawing.Size(600, 22);
            this.txtFromSharedParams.TabIndex = 1;
            this.txtFromSharedParams.TextChanged += new System.EventHandler(this.txtFromSharedParams_TextChanged);
            // 
            // btnBrowseFromSharedParams
            // 
            this.btnBrowseFromSharedParams.Location = new System.Drawing.Point(676, 4);
            this.btnBrowseFromSharedParams.Name = "btnBrowseFromSharedParams";
            this.btnBrowseFromSharedParams.Size = new System.Drawing.Size(32, 25);
            this.btnBrowseFromSharedParams.TabIndex = 2;
            this.btnBrowseFromSharedParams.Text = "...";
            this.btnBrowseFromSharedParams.UseVisualStyleBackColor = true;
            this.btnBrowseFromSharedParams.Click += new System.EventHandler(this.btnBrowseFromSharedParams_Click);
            // 
            // lblToSharedParams
            // 
            this.lblToSharedParams.AutoSize = true;
            this.lblToSharedParams.Location = new System.Drawing.Point(3, 37);
            this.lblToSharedParams.Name = "lblToSharedParams";
            this.lblToSharedParams.Size = new System.Drawing.Size(29, 17);
            this.lblToSharedParams.TabIndex = 3;
            this.lblToSharedParams.Text = "To:";
            // 
            // txtToSharedParams
            // 
            this.txtToSharedParams.Location = new System.Drawing.Point(70, 34);
            this.txtToSharedParams.Name = "txtToSharedParams";
            this.txtToSharedParams.Size = new System.Drawing.Size(600, 22);
            this.txtToSharedParams.TabIndex = 4;
            this.txtToSharedParams.TextChanged += new System.EventHandler(this.txtToSharedParams_TextChanged);
            // 
            // btnBrowseToSharedParams
            // 
            this.btnBrowseToSharedParams.Location = new System.Drawing.Point(676, 32);
            this.btnBrowseToSharedParams.Name = "btnBrowseToSharedParams";
            this.btnBrowseToSharedParams.Size = new System.Drawing.Size(32, 25);
            this.btnBrowseToSharedParams.TabIndex = 5;
            this.btnBrowseToSharedParams.Text = "...";
            this.btnBrowseToSharedParams.UseVisualStyleBackColor = true;
            this.btnBrowseToSharedParams.Click += new System.EventHandler(this.btnBrowseToSharedParams_Click);
            // 
            // btnSwapFiles
            // 
            this.btnSwapFiles.Location = new System.Drawing.Point(714, 18);
            this.btnSwapFiles.Name = "btnSwapFiles";
            this.btnSwapFiles.Size = new System.Drawing.Size(60, 25);
            this.btnSwapFiles.TabIndex = 6;
            this.btnSwapFiles.Text = "Swap";
            this.btnSwapFiles.UseVisualStyleBackColor = true;
            this.btnSwapFiles.Click += new System.EventHandler(this.btnSwapFiles_Click);
            // 
            // btnLoadFromParams
            // 
            this.btnLoadFromParams.Location = new System.Drawing.Point(70, 62);
            this.btnLoadFromParams.Name = "btnLoadFromParams";
            this.btnLoadFromParams.Size = new System.Drawing.Size(90, 25);
            this.btnLoadFromParams.TabIndex = 7;
            this.btnLoadFromParams.Text = "Load";
            this.btnLoadFromParams.UseVisualStyleBackColor = true;
            this.btnLoadFromParams.Click += new System.EventHandler(this.btnLoadFromParams_Click);
            // 
            // chkAppendMerged
            // 
            this.chkAppendMerged.AutoSize = true;
            this.chkAppendMerged.Location = new System.Drawing.Point(170, 65);
            this.chkAppendMerged.Name = "chkAppendMerged";
            this.chkAppendMerged.Size = new System.Drawing.Size(77, 21);
            this.chkAppendMerged.TabIndex = 8;
            this.chkAppendMerged.Text = "Append";
            this.toolTip1.SetToolTip(this.chkAppendMerged, "Append the merged parameters, without duplicate entries");
            this.chkAppendMerged.UseVisualStyleBackColor = true;
            this.chkAppendMerged.CheckedChanged += new System.EventHandler(this.chkAppendMerged_CheckedChanged);
            // 
            // chkSortSavedParams
            // 
            this.chkSortSavedParams.AutoSize = true;
            this.chkSortSavedParams.Location = new System.Drawing.Point(260, 65);
            this.chkSortSavedParams.Name = "chkSortSavedParams";
            this.chkSortSavedParams.Size = new System.Drawing.Size(176, 21);
            this.chkSortSavedParams.TabIndex = 9;
            this.chkSortSavedParams.Text = "Sort saved parameters";
            this.chkSortSavedParams.UseVisualStyleBackColor = true;
            // 
            // btnMergeAndPreview
            // 
            this.btnMergeAndPreview.Location = new System.Drawing.Point(460, 62);
            this.btnMergeAndPreview.Name = "btnMergeAndPreview";
            this.btnMergeAndPreview.Size = new System.Drawing.Size(150, 25);
            this.btnMergeAndPreview.TabIndex = 10;
            this.btnMergeAndPreview.Text = "Merge and Preview";
            this.btnMergeAndPreview.UseVisualStyleBackColor = true;
            this.btnMergeAndPreview.Click += new System.EventHandler(this.btnMergeAndPreview_Click);
            // 
            // lblSaveTo
            // 
            this.lblSaveTo.AutoSize = true;
            this.lblSaveTo.Location = new System.Drawing.Point(3, 97);
            this.lblSaveTo.Name = "lblSaveTo";
            this.lblSaveTo.Size = new System.Drawing.Size(61, 17);
            this.lblSaveTo.TabIndex = 11;
            this.lblSaveTo.Text = "Save To:";
            // 
            // txtSaveTo
            // 
            this.txtSaveTo.Location = new System.Drawing.Point(70, 94);
            this.txtSaveTo.Name = "txtSaveTo";
            this.txtSaveTo.Size = new System.Drawing.Size(600, 22);
            this.txtSaveTo.TabIndex = 12;
            // 
            // btnBrowseSaveTo
            // 
            this.btnBrowseSaveTo.Location = new System.Drawing.Point(676, 92);
            this.btnBrowseSaveTo.Name = "btnBrowseSaveTo";
            this.btnBrowseSaveTo.Size = new System.Drawing.Size(32, 25);
            this.btnBrowseSaveTo.TabIndex = 13;
            this.btnBrowseSaveTo.Text = "...";
            this.btnBrowseSaveTo.UseVisualStyleBackColor = true;
            this.btnBrowseSaveTo.Click += new System.EventHandler(this.btnBrowseSaveTo_Click);
            // 
            // btnSave
            // 
            this.btnSave.Enabled = false;
            this.btnSave.Location = new System.Drawing.Point(70, 120);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 25);
            this.btnSave.TabIndex = 14;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // chkGenerateReport
            // 
            this.chkGenerateReport.AutoSize = true;
            this.chkGenerateReport.Location = new System.Drawing.Point(170, 123);
            this.chkGenerateReport.Name = "chkGenerateReport";
            this.chkGenerateReport.Size = new System.Drawing.Size(133, 21);
            this.chkGenerateReport.TabIndex = 15;
            this.chkGenerateReport.Text = "Generate report";
            this.chkGenerateReport.UseVisualStyleBackColor = true;
            // 
            // SplitContainer1
            // 
            this.SplitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SplitContainer1.Location = new System.Drawing.Point(3, 150);
            this.SplitContainer1.Name = "SplitContainer1";
            // 
            // SplitContainer1.Panel1
            // 
            this.SplitContainer1.Panel1.Controls.Add(this.SplitContainer2);
            // 
            // SplitContainer1.Panel2
            // 
            this.SplitContainer1.Panel2.Controls.Add(this.SplitContainer3);
            this.SplitContainer1.Size = new System.Drawing.Size(974, 487);
            this.SplitContainer1.SplitterDistance = 480;
            this.SplitContainer1.TabIndex = 16;
            // 
            // SplitContainer2
            // 
            this.SplitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainer2.Location = new System.Drawing.Point(0, 0);
            this.SplitContainer2.Name = "SplitContainer2";
            this.SplitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SplitContainer2.Panel1
            // 
            this.SplitContainer2.Panel1.Controls.Add(this.lblParamsToMerge);
            this.SplitContainer2.Panel1.Controls.Add(this.lblFromParamsSelectedCountHeader);
            this.SplitContainer2.Panel1.Controls.Add(this.lblFromParamsSelectedCount);
            this.SplitContainer2.Panel1.Controls.Add(this.btnSelectAllParamsToMerge);
            this.SplitContainer2.Panel1.Controls.Add(this.btnDeselectAllParamsToMerge);
            this.SplitContainer2.Panel1.Controls.Add(this.btnInvertParamsToMerge);
            this.SplitContainer2.Panel1.Controls.Add(this.dgvParamsToMerge);
            // 
            // SplitContainer2.Panel2
            // 
            this.SplitContainer2.Panel2.Controls.Add(this.ctlParametersImported);
            this.SplitContainer2.Size = new System.Drawing.Size(480, 487);
            this.SplitContainer2.SplitterDistance = 260;
            this.SplitContainer2.TabIndex = 0;
            // 
            // lblParamsToMerge
            // 
            this.lblParamsToMerge.AutoSize = true;
            this.lblParamsToMerge.Location = new System.Drawing.Point(3, 6);
            this.lblParamsToMerge.Name = "lblParamsToMerge";
            this.lblParamsToMerge.Size = new System.Drawing.Size(141, 17);
            this.lblParamsToMerge.TabIndex = 0;
            this.lblParamsToMerge.Text = "Parameters to merge:";
            // 
            // lblFromParamsSelectedCountHeader
            // 
            this.lblFromParamsSelectedCountHeader.AutoSize = true;
            this.lblFromParamsSelectedCountHeader.Location = new System.Drawing.Point(150, 6);
            this.lblFromParamsSelectedCountHeader.Name = "lblFromParamsSelectedCountHeader";
            this.lblFromParamsSelectedCountHeader.Size = new System.Drawing.Size(65, 17);
            this.lblFromParamsSelectedCountHeader.TabIndex = 1;
            this.lblFromParamsSelectedCountHeader.Text = "Selected:";
            // 
            // lblFromParamsSelectedCount
            // 
            this.lblFromParamsSelectedCount.AutoSize = true;
            this.lblFromParamsSelectedCount.Location = new System.Drawing.Point(215, 6);
            this.lblFromParamsSelectedCount.Name = "lblFromParamsSelectedCount";
            this.lblFromParamsSelectedCount.Size = new System.Drawing.Size(40, 17);
            this.lblFromParamsSelectedCount.TabIndex = 2;
            this.lblFromParamsSelectedCount.Text = "None";
            // 
            // btnSelectAllParamsToMerge
            // 
            this.btnSelectAllParamsToMerge.Location = new System.Drawing.Point(3, 26);
            this.btnSelectAllParamsToMerge.Name = "btnSelectAllParamsToMerge";
            this.btnSelectAllParamsToMerge.Size = new System.Drawing.Size(80, 25);
            this.btnSelectAllParamsToMerge.TabIndex = 3;
            this.btnSelectAllParamsToMerge.Text = "Select All";
            this.btnSelectAllParamsToMerge.UseVisualStyleBackColor = true;
            this.btnSelectAllParamsToMerge.Click += new System.EventHandler(this.btnSelectAllParamsToMerge_Click);
            // 
            // btnDeselectAllParamsToMerge
            // 
            this.btnDeselectAllParamsToMerge.Location = new System.Drawing.Point(89, 26);
            this.btnDeselectAllParamsToMerge.Name = "btnDeselectAllParamsToMerge";
            this.btnDeselectAllParamsToMerge.Size = new System.Drawing.Size(90, 25);
            this.btnDeselectAllParamsToMerge.TabIndex = 4;
            this.btnDeselectAllParamsToMerge.Text = "Deselect All";
            this.btnDeselectAllParamsToMerge.UseVisualStyleBackColor = true;
            this.btnDeselectAllParamsToMerge.Click += new System.EventHandler(this.btnDeselectAllParamsToMerge_Click);
            // 
            // btnInvertParamsToMerge
            // 
            this.btnInvertParamsToMerge.Location = new System.Drawing.Point(185, 26);
            this.btnInvertParamsToMerge.Name = "btnInvertParamsToMerge";
            this.btnInvertParamsToMerge.Size = new System.Drawing.Size(70, 25);
            this.btnInvertParamsToMerge.TabIndex = 5;
            this.btnInvertParamsToMerge.Text = "Invert";
            this.btnInvertParamsToMerge.UseVisualStyleBackColor = true;
            this.btnInvertParamsToMerge.Click += new System.EventHandler(this.btnInvertParamsToMerge_Click);
            // 
            // dgvParamsToMerge
            // 
            this.dgvParamsToMerge.AllowUserToAddRows = false;
            this.dgvParamsToMerge.AllowUserToDeleteRows = false;
            this.dgvParamsToMerge.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvParamsToMerge.AutoGenerateColumns = false;
            this.dgvParamsToMerge.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvParamsToMerge.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvParamsToMerge.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.mergeDataGridViewCheckBoxColumn,
            this.nameDataGridViewTextBoxColumn,
            this.groupDataGridViewTextBoxColumn,
            this.dataTypeDataGridViewTextBoxColumn});
            this.dgvParamsToMerge.DataSource = this.m_bsParamsToMerge;
            this.dgvParamsToMerge.Location = new System.Drawing.Point(3, 57);
            this.dgvParamsToMerge.Name = "dgvParamsToMerge";
            this.dgvParamsToMerge.RowHeadersVisible = false;
            this.dgvParamsToMerge.RowTemplate.Height = 24;
            this.dgvParamsToMerge.Size = new System.Drawing.Size(474, 200);
            this.dgvParamsToMerge.TabIndex = 6;
            this.dgvParamsToMerge.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvParamsToMerge_CellContentClick);
            // 
            // mergeDataGridViewCheckBoxColumn
            // 
            this.mergeDataGridViewCheckBoxColumn.DataPropertyName = "Merge";
            this.mergeDataGridViewCheckBoxColumn.HeaderText = "Merge";
            this.mergeDataGridViewCheckBoxColumn.Name = "mergeDataGridViewCheckBoxColumn";
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // groupDataGridViewTextBoxColumn
            // 
            this.groupDataGridViewTextBoxColumn.DataPropertyName = "Group";
            this.groupDataGridViewTextBoxColumn.HeaderText = "Group";
            this.groupDataGridViewTextBoxColumn.Name = "groupDataGridViewTextBoxColumn";
            this.groupDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // dataTypeDataGridViewTextBoxColumn
            // 
            this.dataTypeDataGridViewTextBoxColumn.DataPropertyName = "DataType";
            this.dataTypeDataGridViewTextBoxColumn.HeaderText = "Data Type";
            this.dataTypeDataGridViewTextBoxColumn.Name = "dataTypeDataGridViewTextBoxColumn";
            this.dataTypeDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // m_bsParamsToMerge
            // 
            this.m_bsParamsToMerge.CurrentItemChanged += new System.EventHandler(this.m_bsParamsToMerge_CurrentItemChanged);
            // 
            // ctlParametersImported
            // 
            this.ctlParametersImported.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlParametersImported.Location = new System.Drawing.Point(0, 0);
            this.ctlParametersImported.Name = "ctlParametersImported";
            this.ctlParametersImported.Size = new System.Drawing.Size(480, 223);
            this.ctlParametersImported.TabIndex = 0;
            // 
            // SplitContainer3
            // 
            this.SplitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainer3.Location = new System.Drawing.Point(0, 0);
            this.SplitContainer3.Name = "SplitContainer3";
            this.SplitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SplitContainer3.Panel1
            // 
            this.SplitContainer3.Panel1.Controls.Add(this.ctlGroupsGrid1);
            // 
            // SplitContainer3.Panel2
            // 
            this.SplitContainer3.Panel2.Controls.Add(this.ctlParameterConflicts1);
            this.SplitContainer3.Size = new System.Drawing.Size(490, 487);
            this.SplitContainer3.SplitterDistance = 260;
            this.SplitContainer3.TabIndex = 0;
            // 
            // ctlGroupsGrid1
            // 
            this.ctlGroupsGrid1.AutoScroll = true;
            this.ctlGroupsGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlGroupsGrid1.Location = new System.Drawing.Point(0, 0);
            this.ctlGroupsGrid1.Name = "ctlGroupsGrid1";
            this.ctlGroupsGrid1.Size = new System.Drawing.Size(490, 260);
            this.ctlGroupsGrid1.TabIndex = 0;
            // 
            // ctlParameterConflicts1
            // 
            this.ctlParameterConflicts1.AutoScroll = true;
            this.ctlParameterConflicts1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlParameterConflicts1.Location = new System.Drawing.Point(0, 0);
            this.ctlParameterConflicts1.Name = "ctlParameterConflicts1";
            this.ctlParameterConflicts1.Size = new System.Drawing.Size(490, 223);
            this.ctlParameterConflicts1.TabIndex = 0;
            this.ctlParameterConflicts1.Text = "Resolve Conflicts";
            // 
            // ctlMergeSharedParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblFromSharedParams);
            this.Controls.Add(this.txtFromSharedParams);
            this.Controls.Add(this.btnBrowseFromSharedParams);
            this.Controls.Add(this.lblToSharedParams);
            this.Controls.Add(this.txtToSharedParams);
            this.Controls.Add(this.btnBrowseToSharedParams);
            this.Controls.Add(this.btnSwapFiles);
            this.Controls.Add(this.btnLoadFromParams);
            this.Controls.Add(this.chkAppendMerged);
            this.Controls.Add(this.chkSortSavedParams);
            this.Controls.Add(this.btnMergeAndPreview);
            this.Controls.Add(this.lblSaveTo);
            this.Controls.Add(this.txtSaveTo);
            this.Controls.Add(this.btnBrowseSaveTo);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.chkGenerateReport);
            this.Controls.Add(this.SplitContainer1);
            this.Name = "ctlMergeSharedParameters";
            this.Size = new System.Drawing.Size(980, 640);
            this.SplitContainer1.Panel1.ResumeLayout(false);
            this.SplitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer1)).EndInit();
            this.SplitContainer1.ResumeLayout(false);
            this.SplitContainer2.Panel1.ResumeLayout(false);
            this.SplitContainer2.Panel1.PerformLayout();
            this.SplitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer2)).EndInit();
            this.SplitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvParamsToMerge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bsParamsToMerge)).EndInit();
            this.SplitContainer3.Panel1.ResumeLayout(false);
            this.SplitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer3)).EndInit();
            this.SplitContainer3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
