namespace RevitFamilyTools
{
    partial class ctlFileVersionDetector
    {        
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        private System.ComponentModel.IContainer components = null;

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
            this.chkRecursive = new System.Windows.Forms.CheckBox();
            this.btnCopyGridToClipboard = new System.Windows.Forms.Button();
            this.lblDeleteInstructions = new System.Windows.Forms.Label();
            this.txtParentFolder = new System.Windows.Forms.TextBox();
            this.btnBrowseParentFolder = new System.Windows.Forms.Button();
            this.lblClearBackupsParentFolder = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.dgvRevitFiles = new System.Windows.Forms.DataGridView();
            this.ShortFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fileNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.versionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buildDateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bsFileVersions = new System.Windows.Forms.BindingSource(this.components);
            this.m_oFileVersionsDS = new System.Data.DataSet();
            this.m_oFileVersionsDS.Tables.Add("FileVersions").Columns.AddRange(new System.Data.DataColumn[] { new System.Data.DataColumn("ShortFileName"), new System.Data.DataColumn("FileName"), new System.Data.DataColumn("Version"), new System.Data.DataColumn("BuildDate") });
            this.btnDetectVersions = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRevitFiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsFileVersions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oFileVersionsDS)).BeginInit();
            this.SuspendLayout();
            // 
            // chkRecursive
            // 
            this.chkRecursive.AutoSize = true;
            this.chkRecursive.Location = new System.Drawing.Point(575, 325);
            this.chkRecursive.Margin = new System.Windows.Forms.Padding(4);
            this.chkRecursive.Name = "chkRecursive";
            this.chkRecursive.Size = new System.Drawing.Size(114, 21);
            this.chkRecursive.TabIndex = 20;
            this.chkRecursive.Text = "Search Subfolders";
            this.chkRecursive.UseVisualStyleBackColor = true;
            // 
            // btnCopyGridToClipboard
            // 
            this.btnCopyGridToClipboard.Location = new System.Drawing.Point(249, 322);
            this.btnCopyGridToClipboard.Margin = new System.Windows.Forms.Padding(4);
            this.btnCopyGridToClipboard.Name = "btnCopyGridToClipboard";
            this.btnCopyGridToClipboard.Size = new System.Drawing.Size(176, 29);
            this.btnCopyGridToClipboard.TabIndex = 19;
            this.btnCopyGridToClipboard.Text = "Copy Grid to Clipboard";
            this.btnCopyGridToClipboard.UseVisualStyleBackColor = true;
            this.btnCopyGridToClipboard.Click += new System.EventHandler(this.btnCopyGridToClipboard_Click);
            // 
            // lblDeleteInstructions
            // 
            this.lblDeleteInstructions.AutoSize = true;
            this.lblDeleteInstructions.Location = new System.Drawing.Point(575, 294);
            this.lblDeleteInstructions.Name = "lblDeleteInstructions";
            this.lblDeleteInstructions.Size = new System.Drawing.Size(313, 17);
            this.lblDeleteInstructions.TabIndex = 15;
            this.lblDeleteInstructions.Text = "Double-click a line to view the folder/delete the file.";
            // 
            // txtParentFolder
            // 
            this.txtParentFolder.Location = new System.Drawing.Point(95, 6);
            this.txtParentFolder.Name = "txtParentFolder";
            this.txtParentFolder.Size = new System.Drawing.Size(706, 22);
            this.txtParentFolder.TabIndex = 1;
            // 
            // btnBrowseParentFolder
            // 
            this.btnBrowseParentFolder.Location = new System.Drawing.Point(811, 6);
            this.btnBrowseParentFolder.Name = "btnBrowseParentFolder";
            this.btnBrowseParentFolder.Size = new System.Drawing.Size(100, 25);
            this.btnBrowseParentFolder.TabIndex = 2;
            this.btnBrowseParentFolder.Text = "Browse...";
            this.btnBrowseParentFolder.UseVisualStyleBackColor = true;
            this.btnBrowseParentFolder.Click += new System.EventHandler(this.btnBrowseParentFolder_Click);
            // 
            // lblClearBackupsParentFolder
            // 
            this.lblClearBackupsParentFolder.AutoSize = true;
            this.lblClearBackupsParentFolder.Location = new System.Drawing.Point(3, 9);
            this.lblClearBackupsParentFolder.Name = "lblClearBackupsParentFolder";
            this.lblClearBackupsParentFolder.Size = new System.Drawing.Size(89, 17);
            this.lblClearBackupsParentFolder.TabIndex = 0;
            this.lblClearBackupsParentFolder.Text = "Project Folder:";
            // 
            // dgvRevitFiles
            // 
            this.dgvRevitFiles.AllowUserToAddRows = false;
            this.dgvRevitFiles.AllowUserToDeleteRows = false;
            this.dgvRevitFiles.AllowUserToResizeRows = false;
            this.dgvRevitFiles.AutoGenerateColumns = false;
            this.dgvRevitFiles.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvRevitFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvRevitFiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ShortFileName,
            this.fileNameDataGridViewTextBoxColumn,
            this.versionDataGridViewTextBoxColumn,
            this.buildDateDataGridViewTextBoxColumn});
            this.dgvRevitFiles.DataSource = this.bsFileVersions;
            this.dgvRevitFiles.Location = new System.Drawing.Point(3, 36);
            this.dgvRevitFiles.Name = "dgvRevitFiles";
            this.dgvRevitFiles.ReadOnly = true;
            this.dgvRevitFiles.RowHeadersVisible = false;
            this.dgvRevitFiles.RowHeadersWidth = 51;
            this.dgvRevitFiles.RowTemplate.Height = 24;
            this.dgvRevitFiles.Size = new System.Drawing.Size(908, 280);
            this.dgvRevitFiles.TabIndex = 1;
            // 
            // ShortFileName
            // 
            this.ShortFileName.DataPropertyName = "ShortFileName";
            this.ShortFileName.HeaderText = "ID";
            this.ShortFileName.MinimumWidth = 6;
            this.ShortFileName.Name = "ShortFileName";
            this.ShortFileName.ReadOnly = true;
            // 
            // fileNameDataGridViewTextBoxColumn
            // 
            this.fileNameDataGridViewTextBoxColumn.DataPropertyName = "FileName";
            this.fileNameDataGridViewTextBoxColumn.HeaderText = "Path";
            this.fileNameDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.fileNameDataGridViewTextBoxColumn.Name = "fileNameDataGridViewTextBoxColumn";
            this.fileNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // versionDataGridViewTextBoxColumn
            // 
            this.versionDataGridViewTextBoxColumn.DataPropertyName = "Version";
            this.versionDataGridViewTextBoxColumn.HeaderText = "Version";
            this.versionDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.versionDataGridViewTextBoxColumn.Name = "versionDataGridViewTextBoxColumn";
            this.versionDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // buildDateDataGridViewTextBoxColumn
            // 
            this.buildDateDataGridViewTextBoxColumn.DataPropertyName = "BuildDate";
            this.buildDateDataGridViewTextBoxColumn.HeaderText = "Build Date";
            this.buildDateDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.buildDateDataGridViewTextBoxColumn.Name = "buildDateDataGridViewTextBoxColumn";
            this.buildDateDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // bsFileVersions
            // 
            this.bsFileVersions.DataMember = "FileVersions";
            this.bsFileVersions.DataSource = this.m_oFileVersionsDS;
            // 
            // m_oFileVersionsDS
            // 
            this.m_oFileVersionsDS.DataSetName = "NewDataSet";
            this.m_oFileVersionsDS.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // btnDetectVersions
            // 
            this.btnDetectVersions.Location = new System.Drawing.Point(3, 322);
            this.btnDetectVersions.Name = "btnDetectVersions";
            this.btnDetectVersions.Size = new System.Drawing.Size(107, 27);
            this.btnDetectVersions.TabIndex = 10;
            this.btnDetectVersions.Text = "Detect";
            this.btnDetectVersions.UseVisualStyleBackColor = true;
            this.btnDetectVersions.Click += new System.EventHandler(this.btnDetectVersions_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(116, 322);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(127, 28);
            this.btnRefresh.TabIndex = 13;
            this.btnRefresh.Text = "Reload List";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // ctlFileVersionDetector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.chkRecursive);
            this.Controls.Add(this.btnCopyGridToClipboard);
            this.Controls.Add(this.lblDeleteInstructions);
            this.Controls.Add(this.btnBrowseParentFolder);
            this.Controls.Add(this.txtParentFolder);
            this.Controls.Add(this.lblClearBackupsParentFolder);
            this.Controls.Add(this.dgvRevitFiles);
            this.Controls.Add(this.btnDetectVersions);
            this.Controls.Add(this.btnRefresh);
            this.Name = "ctlFileVersionDetector";
            this.Size = new System.Drawing.Size(914, 355);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRevitFiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsFileVersions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oFileVersionsDS)).EndInit();
            // Mono's BindingSource takes a sort only once it and its data set are initialized.
            this.bsFileVersions.Sort = "ShortFileName";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        internal System.Windows.Forms.Button btnBrowseParentFolder;
        internal System.Windows.Forms.TextBox txtParentFolder;
        internal System.Windows.Forms.Label lblClearBackupsParentFolder;
        private System.Windows.Forms.DataGridView dgvRevitFiles;
        private System.Windows.Forms.BindingSource bsFileVersions;
        private System.Data.DataSet m_oFileVersionsDS;
        private System.Windows.Forms.Button btnDetectVersions;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.CheckBox chkRecursive;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Label lblDeleteInstructions;
        private System.Windows.Forms.Button btnCopyGridToClipboard;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn versionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn buildDateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ShortFileName;
    }
}
