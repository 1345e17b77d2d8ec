namespace TELBEZO.Account.ActiveDirectory {
    partial class frmSearchADGroups {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "Test",
            "Security",
            "Test",
            "LDAP://CN=Test,OU=Test,OU=Test,DC=Test,DC=Test,DC=Test"}, 2, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))));
            this.cmGroups = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MyMenuItemViewMembers = new System.Windows.Forms.ToolStripMenuItem();
            this.txtSearchBy = new System.Windows.Forms.TextBox();
            this.cmdSearch = new System.Windows.Forms.Button();
            this.cmbSearchBy = new System.Windows.Forms.ComboBox();
            this.lvGroups = new System.Windows.Forms.ListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colGroupType = new System.Windows.Forms.ColumnHeader();
            this.colDescription = new System.Windows.Forms.ColumnHeader();
            this.colDistinguishedName = new System.Windows.Forms.ColumnHeader();
            this.cmdOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbDomains = new System.Windows.Forms.ComboBox();
            this.lblToolTip = new System.Windows.Forms.Label();
            this.cMenuItemViewMembers = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.cmGroups.SuspendLayout();
            this.cMenuItemViewMembers.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmGroups
            // 
            this.cmGroups.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MyMenuItemViewMembers});
            this.cmGroups.Name = "cmUsers";
            this.cmGroups.Size = new System.Drawing.Size(152, 26);
            // 
            // MyMenuItemViewMembers
            // 
            this.MyMenuItemViewMembers.Name = "MyMenuItemViewMembers";
            this.MyMenuItemViewMembers.Size = new System.Drawing.Size(151, 22);
            this.MyMenuItemViewMembers.Text = "View Members...";
            this.MyMenuItemViewMembers.Click += new System.EventHandler(this.cmdViewMembers_Click);
            // 
            // txtSearchBy
            // 
            this.txtSearchBy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearchBy.Location = new System.Drawing.Point(122, 64);
            this.txtSearchBy.Name = "txtSearchBy";
            this.txtSearchBy.Size = new System.Drawing.Size(521, 20);
            this.txtSearchBy.TabIndex = 4;
            this.txtSearchBy.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtSearchBy_KeyUp);
            // 
            // cmdSearch
            // 
            this.cmdSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSearch.Location = new System.Drawing.Point(649, 62);
            this.cmdSearch.Name = "cmdSearch";
            this.cmdSearch.Size = new System.Drawing.Size(84, 23);
            this.cmdSearch.TabIndex = 5;
            this.cmdSearch.Text = "Search";
            this.cmdSearch.UseVisualStyleBackColor = true;
            this.cmdSearch.Click += new System.EventHandler(this.cmdSearch_Click);
            // 
            // cmbSearchBy
            // 
            this.cmbSearchBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSearchBy.FormattingEnabled = true;
            this.cmbSearchBy.Items.AddRange(new object[] {
            "Name",
            "Distinguished Name",
            "Security Identifier (SID)",
            "ObjectGUID"});
            this.cmbSearchBy.Location = new System.Drawing.Point(13, 64);
            this.cmbSearchBy.Name = "cmbSearchBy";
            this.cmbSearchBy.Size = new System.Drawing.Size(103, 21);
            this.cmbSearchBy.TabIndex = 3;
            // 
            // lvGroups
            // 
            this.lvGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvGroups.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colGroupType,
            this.colDescription,
            this.colDistinguishedName});
            this.lvGroups.FullRowSelect = true;
            listViewItem1.StateImageIndex = 0;
            this.lvGroups.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lvGroups.Location = new System.Drawing.Point(12, 92);
            this.lvGroups.Name = "lvGroups";
            this.lvGroups.Size = new System.Drawing.Size(721, 156);
            this.lvGroups.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvGroups.TabIndex = 6;
            this.lvGroups.UseCompatibleStateImageBehavior = false;
            this.lvGroups.View = System.Windows.Forms.View.Details;
            this.lvGroups.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvGroups_ColumnClick);
            this.lvGroups.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lvGroups_MouseClick);
            this.lvGroups.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvGroups_MouseDoubleClick);
            this.lvGroups.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvGroups_MouseUp);
            // 
            // colName
            // 
            this.colName.Text = "Name";
            this.colName.Width = 150;
            // 
            // colGroupType
            // 
            this.colGroupType.Text = "Group Type";
            this.colGroupType.Width = 89;
            // 
            // colDescription
            // 
            this.colDescription.Text = "Description";
            this.colDescription.Width = 168;
            // 
            // colDistinguishedName
            // 
            this.colDistinguishedName.Text = "Distinguished Name";
            this.colDistinguishedName.Width = 302;
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdOK.Location = new System.Drawing.Point(572, 254);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(75, 23);
            this.cmdOK.TabIndex = 7;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(658, 254);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(70, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(46, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Domain:";
            // 
            // cmbDomains
            // 
            this.cmbDomains.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDomains.FormattingEnabled = true;
            this.cmbDomains.Location = new System.Drawing.Point(122, 37);
            this.cmbDomains.Name = "cmbDomains";
            this.cmbDomains.Size = new System.Drawing.Size(162, 21);
            this.cmbDomains.TabIndex = 2;
            // 
            // lblToolTip
            // 
            this.lblToolTip.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.lblToolTip.Location = new System.Drawing.Point(9, 4);
            this.lblToolTip.Name = "lblToolTip";
            this.lblToolTip.Size = new System.Drawing.Size(724, 28);
            this.lblToolTip.TabIndex = 0;
            this.lblToolTip.Text = "You can use the \'*\' to wildcard your search criteria.\r\nDouble-click or right-click" +
                " on an item in the list to get the members of that group.";
            // 
            // cMenuItemViewMembers
            // 
            this.cMenuItemViewMembers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem2});
            this.cMenuItemViewMembers.Name = "cmUsers";
            this.cMenuItemViewMembers.Size = new System.Drawing.Size(193, 48);
            // 
            // ToolStripMenuItem2
            // 
            this.ToolStripMenuItem2.Name = "ToolStripMenuItem2";
            this.ToolStripMenuItem2.Size = new System.Drawing.Size(192, 22);
            this.ToolStripMenuItem2.Text = "View Members...";
            this.ToolStripMenuItem2.Click += new System.EventHandler(this.ToolStripMenuItem2_Click);
            // 
            // frmSearchADGroups
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(745, 284);
            this.Controls.Add(this.lblToolTip);
            this.Controls.Add(this.cmbDomains);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.lvGroups);
            this.Controls.Add(this.cmbSearchBy);
            this.Controls.Add(this.cmdSearch);
            this.Controls.Add(this.txtSearchBy);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(761, 323);
            this.Name = "frmSearchADGroups";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Search Active Directory For Group";
            this.Shown += new System.EventHandler(this.frmSearchAD_Shown);
            this.cmGroups.ResumeLayout(false);
            this.cMenuItemViewMembers.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip cmGroups;
        private System.Windows.Forms.ToolStripMenuItem MyMenuItemViewMembers;
        private System.Windows.Forms.TextBox txtSearchBy;
        private System.Windows.Forms.Button cmdSearch;
        private System.Windows.Forms.ComboBox cmbSearchBy;
        private System.Windows.Forms.ListView lvGroups;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colGroupType;
        private System.Windows.Forms.ColumnHeader colDescription;
        private System.Windows.Forms.ColumnHeader colDistinguishedName;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbDomains;
        internal System.Windows.Forms.Label lblToolTip;
        private System.Windows.Forms.ContextMenuStrip cMenuItemViewMembers;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem2;
    }
}
