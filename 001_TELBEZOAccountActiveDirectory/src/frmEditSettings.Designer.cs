namespace TELBEZO.Account.ActiveDirectory
{
    partial class frmEditSettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cbxAddUsersDisabledInActiveDirectory = new System.Windows.Forms.CheckBox();
            this.cbxShowProgressDialogs = new System.Windows.Forms.CheckBox();
            this.cbxUIShowProcessingLogs = new System.Windows.Forms.CheckBox();
            this.cbxUIShowLegendOnStartup = new System.Windows.Forms.CheckBox();
            this.cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers = new System.Windows.Forms.CheckBox();
            this.lblUnattendedLoginUserEmailAddress = new System.Windows.Forms.Label();
            this.lblUnattendedLoginUserPassword = new System.Windows.Forms.Label();
            this.txtUnattendedLoginUserEmailAddress = new System.Windows.Forms.TextBox();
            this.txtUnattendedLoginUserPassword = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.cbxUnattendedResync = new System.Windows.Forms.CheckBox();
            this.btnTestLogin = new System.Windows.Forms.Button();
            this.cbxAutomaticResynchOnStartup = new System.Windows.Forms.CheckBox();
            this.pnlUnattendedTELBEZOUser = new System.Windows.Forms.Panel();
            this.lblLogFilesFolder = new System.Windows.Forms.Label();
            this.txtDeleteLogFilesOlderThan = new System.Windows.Forms.TextBox();
            this.lblDays = new System.Windows.Forms.Label();
            this.txtLogFilesFolder = new System.Windows.Forms.TextBox();
            this.cbxAutoDeleteLogFiles = new System.Windows.Forms.CheckBox();
            this.btnLogFilesFolderSelect = new System.Windows.Forms.Button();
            this.cbxGenerateLogFiles = new System.Windows.Forms.CheckBox();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.btnLogFilesFolderBrowse = new System.Windows.Forms.Button();
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDisabled = new System.Windows.Forms.CheckBox();
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDeleted = new System.Windows.Forms.CheckBox();
            this.lblDetailLevel = new System.Windows.Forms.Label();
            this.cbxDetailLevel = new System.Windows.Forms.ComboBox();
            this.cbxSearchADUsingStrictChecking = new System.Windows.Forms.CheckBox();
            this.lblSearchScope = new System.Windows.Forms.Label();
            this.pnlSearchScope = new System.Windows.Forms.Panel();
            this.cbxGenerateADSynchRealTimeDebugLog = new System.Windows.Forms.CheckBox();
            this.rboSearchCurrentDomainOnly = new System.Windows.Forms.RadioButton();
            this.rboSearchAllDomainsInForest = new System.Windows.Forms.RadioButton();
            this.pnlUnattendedTELBEZOUser.SuspendLayout();
            this.pnlSearchScope.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbxAddUsersDisabledInActiveDirectory
            // 
            this.cbxAddUsersDisabledInActiveDirectory.AutoSize = true;
            this.cbxAddUsersDisabledInActiveDirectory.Location = new System.Drawing.Point(12, 58);
            this.cbxAddUsersDisabledInActiveDirectory.Name = "cbxAddUsersDisabledInActiveDirectory";
            this.cbxAddUsersDisabledInActiveDirectory.Size = new System.Drawing.Size(464, 17);
            this.cbxAddUsersDisabledInActiveDirectory.TabIndex = 2;
            this.cbxAddUsersDisabledInActiveDirectory.Text = "Add users that are disabled in Active Directory";
            this.cbxAddUsersDisabledInActiveDirectory.UseVisualStyleBackColor = true;
            // 
            // cbxShowProgressDialogs
            // 
            this.cbxShowProgressDialogs.AutoSize = true;
            this.cbxShowProgressDialogs.Location = new System.Drawing.Point(12, 126);
            this.cbxShowProgressDialogs.Name = "cbxShowProgressDialogs";
            this.cbxShowProgressDialogs.Size = new System.Drawing.Size(132, 17);
            this.cbxShowProgressDialogs.TabIndex = 5;
            this.cbxShowProgressDialogs.Text = "Show progress dialogs";
            this.cbxShowProgressDialogs.UseVisualStyleBackColor = true;
            this.cbxShowProgressDialogs.CheckedChanged += new System.EventHandler(this.cbxShowProgressDialogs_CheckedChanged);
            // 
            // cbxUIShowProcessingLogs
            // 
            this.cbxUIShowProcessingLogs.AutoSize = true;
            this.cbxUIShowProcessingLogs.Location = new System.Drawing.Point(12, 171);
            this.cbxUIShowProcessingLogs.Name = "cbxUIShowProcessingLogs";
            this.cbxUIShowProcessingLogs.Size = new System.Drawing.Size(129, 17);
            this.cbxUIShowProcessingLogs.TabIndex = 7;
            this.cbxUIShowProcessingLogs.Text = "Show processing logs";
            this.cbxUIShowProcessingLogs.UseVisualStyleBackColor = true;
            // 
            // cbxUIShowLegendOnStartup
            // 
            this.cbxUIShowLegendOnStartup.AutoSize = true;
            this.cbxUIShowLegendOnStartup.Location = new System.Drawing.Point(12, 148);
            this.cbxUIShowLegendOnStartup.Name = "cbxUIShowLegendOnStartup";
            this.cbxUIShowLegendOnStartup.Size = new System.Drawing.Size(156, 17);
            this.cbxUIShowLegendOnStartup.TabIndex = 6;
            this.cbxUIShowLegendOnStartup.Text = "Show the legend on startup";
            this.cbxUIShowLegendOnStartup.UseVisualStyleBackColor = true;
            // 
            // cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers
            // 
            this.cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers.AutoSize = true;
            this.cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers.Location = new System.Drawing.Point(12, 35);
            this.cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers.Name = "cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers";
            this.cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers.Size = new System.Drawing.Size(386, 17);
            this.cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers.TabIndex = 1;
            this.cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers.Text = "Automatically link TELBEZO accounts to unlinked Active Directory users";
            this.cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers.UseVisualStyleBackColor = true;
            // 
            // lblUnattendedLoginUserEmailAddress
            // 
            this.lblUnattendedLoginUserEmailAddress.AutoSize = true;
            this.lblUnattendedLoginUserEmailAddress.Location = new System.Drawing.Point(3, 11);
            this.lblUnattendedLoginUserEmailAddress.Name = "lblUnattendedLoginUserEmailAddress";
            this.lblUnattendedLoginUserEmailAddress.Size = new System.Drawing.Size(113, 13);
            this.lblUnattendedLoginUserEmailAddress.TabIndex = 0;
            this.lblUnattendedLoginUserEmailAddress.Text = "TELBEZO e-mail address:";
            // 
            // lblUnattendedLoginUserPassword
            // 
            this.lblUnattendedLoginUserPassword.AutoSize = true;
            this.lblUnattendedLoginUserPassword.Location = new System.Drawing.Point(3, 36);
            this.lblUnattendedLoginUserPassword.Name = "lblUnattendedLoginUserPassword";
            this.lblUnattendedLoginUserPassword.Size = new System.Drawing.Size(56, 13);
            this.lblUnattendedLoginUserPassword.TabIndex = 2;
            this.lblUnattendedLoginUserPassword.Text = "Password:";
            // 
            // txtUnattendedLoginUserEmailAddress
            // 
            this.txtUnattendedLoginUserEmailAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUnattendedLoginUserEmailAddress.Location = new System.Drawing.Point(122, 8);
            this.txtUnattendedLoginUserEmailAddress.Name = "txtUnattendedLoginUserEmailAddress";
            this.txtUnattendedLoginUserEmailAddress.Size = new System.Drawing.Size(410, 20);
            this.txtUnattendedLoginUserEmailAddress.TabIndex = 1;
            // 
            // txtUnattendedLoginUserPassword
            // 
            this.txtUnattendedLoginUserPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUnattendedLoginUserPassword.Location = new System.Drawing.Point(122, 33);
            this.txtUnattendedLoginUserPassword.Name = "txtUnattendedLoginUserPassword";
            this.txtUnattendedLoginUserPassword.PasswordChar = '*';
            this.txtUnattendedLoginUserPassword.Size = new System.Drawing.Size(410, 20);
            this.txtUnattendedLoginUserPassword.TabIndex = 3;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(429, 417);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 20;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.Location = new System.Drawing.Point(510, 417);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 21;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // cbxUnattendedResync
            // 
            this.cbxUnattendedResync.AutoSize = true;
            this.cbxUnattendedResync.Location = new System.Drawing.Point(12, 288);
            this.cbxUnattendedResync.Name = "cbxUnattendedResync";
            this.cbxUnattendedResync.Size = new System.Drawing.Size(272, 17);
            this.cbxUnattendedResync.TabIndex = 18;
            this.cbxUnattendedResync.Text = "Allow unattended resynchronization";
            this.cbxUnattendedResync.UseVisualStyleBackColor = true;
            this.cbxUnattendedResync.Visible = false;
            this.cbxUnattendedResync.CheckedChanged += new System.EventHandler(this.cbxUnattendedResync_CheckedChanged);
            // 
            // btnTestLogin
            // 
            this.btnTestLogin.Location = new System.Drawing.Point(122, 59);
            this.btnTestLogin.Name = "btnTestLogin";
            this.btnTestLogin.Size = new System.Drawing.Size(75, 23);
            this.btnTestLogin.TabIndex = 4;
            this.btnTestLogin.Text = "Test login";
            this.btnTestLogin.UseVisualStyleBackColor = true;
            this.btnTestLogin.Click += new System.EventHandler(this.btnTestLogin_Click);
            // 
            // cbxAutomaticResynchOnStartup
            // 
            this.cbxAutomaticResynchOnStartup.AutoSize = true;
            this.cbxAutomaticResynchOnStartup.Location = new System.Drawing.Point(12, 12);
            this.cbxAutomaticResynchOnStartup.Name = "cbxAutomaticResynchOnStartup";
            this.cbxAutomaticResynchOnStartup.Size = new System.Drawing.Size(274, 17);
            this.cbxAutomaticResynchOnStartup.TabIndex = 0;
            this.cbxAutomaticResynchOnStartup.Text = "Automatically resynchronize on startup";
            this.cbxAutomaticResynchOnStartup.UseVisualStyleBackColor = true;
            // 
            // pnlUnattendedTELBEZOUser
            // 
            this.pnlUnattendedTELBEZOUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlUnattendedTELBEZOUser.Controls.Add(this.lblUnattendedLoginUserEmailAddress);
            this.pnlUnattendedTELBEZOUser.Controls.Add(this.lblUnattendedLoginUserPassword);
            this.pnlUnattendedTELBEZOUser.Controls.Add(this.txtUnattendedLoginUserEmailAddress);
            this.pnlUnattendedTELBEZOUser.Controls.Add(this.btnTestLogin);
            this.pnlUnattendedTELBEZOUser.Controls.Add(this.txtUnattendedLoginUserPassword);
            this.pnlUnattendedTELBEZOUser.Enabled = false;
            this.pnlUnattendedTELBEZOUser.Location = new System.Drawing.Point(45, 311);
            this.pnlUnattendedTELBEZOUser.Name = "pnlUnattendedTELBEZOUser";
            this.pnlUnattendedTELBEZOUser.Size = new System.Drawing.Size(540, 88);
            this.pnlUnattendedTELBEZOUser.TabIndex = 19;
            this.pnlUnattendedTELBEZOUser.Visible = false;
            // 
            // lblLogFilesFolder
            // 
            this.lblLogFilesFolder.AutoSize = true;
            this.lblLogFilesFolder.Location = new System.Drawing.Point(10, 220);
            this.lblLogFilesFolder.Name = "lblLogFilesFolder";
            this.lblLogFilesFolder.Size = new System.Drawing.Size(78, 13);
            this.lblLogFilesFolder.TabIndex = 12;
            this.lblLogFilesFolder.Text = "Log files folder:";
            // 
            // txtDeleteLogFilesOlderThan
            // 
            this.txtDeleteLogFilesOlderThan.Location = new System.Drawing.Point(264, 192);
            this.txtDeleteLogFilesOlderThan.Name = "txtDeleteLogFilesOlderThan";
            this.txtDeleteLogFilesOlderThan.Size = new System.Drawing.Size(29, 20);
            this.txtDeleteLogFilesOlderThan.TabIndex = 10;
            this.txtDeleteLogFilesOlderThan.Text = "30";
            // 
            // lblDays
            // 
            this.lblDays.AutoSize = true;
            this.lblDays.Location = new System.Drawing.Point(301, 195);
            this.lblDays.Name = "lblDays";
            this.lblDays.Size = new System.Drawing.Size(29, 13);
            this.lblDays.TabIndex = 11;
            this.lblDays.Text = "days";
            // 
            // txtLogFilesFolder
            // 
            this.txtLogFilesFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLogFilesFolder.Location = new System.Drawing.Point(116, 217);
            this.txtLogFilesFolder.Name = "txtLogFilesFolder";
            this.txtLogFilesFolder.Size = new System.Drawing.Size(310, 20);
            this.txtLogFilesFolder.TabIndex = 13;
            // 
            // cbxAutoDeleteLogFiles
            // 
            this.cbxAutoDeleteLogFiles.AutoSize = true;
            this.cbxAutoDeleteLogFiles.Location = new System.Drawing.Point(116, 194);
            this.cbxAutoDeleteLogFiles.Name = "cbxAutoDeleteLogFiles";
            this.cbxAutoDeleteLogFiles.Size = new System.Drawing.Size(145, 17);
            this.cbxAutoDeleteLogFiles.TabIndex = 9;
            this.cbxAutoDeleteLogFiles.Text = "Delete files older than";
            this.cbxAutoDeleteLogFiles.UseVisualStyleBackColor = true;
            // 
            // btnLogFilesFolderSelect
            // 
            this.btnLogFilesFolderSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLogFilesFolderSelect.Location = new System.Drawing.Point(432, 215);
            this.btnLogFilesFolderSelect.Name = "btnLogFilesFolderSelect";
            this.btnLogFilesFolderSelect.Size = new System.Drawing.Size(75, 23);
            this.btnLogFilesFolderSelect.TabIndex = 14;
            this.btnLogFilesFolderSelect.Text = "Browse...";
            this.btnLogFilesFolderSelect.UseVisualStyleBackColor = true;
            // 
            // cbxGenerateLogFiles
            // 
            this.cbxGenerateLogFiles.AutoSize = true;
            this.cbxGenerateLogFiles.Location = new System.Drawing.Point(12, 194);
            this.cbxGenerateLogFiles.Name = "cbxGenerateLogFiles";
            this.cbxGenerateLogFiles.Size = new System.Drawing.Size(89, 17);
            this.cbxGenerateLogFiles.TabIndex = 8;
            this.cbxGenerateLogFiles.Text = "Save log files";
            this.cbxGenerateLogFiles.UseVisualStyleBackColor = true;
            // 
            // btnLogFilesFolderBrowse
            // 
            this.btnLogFilesFolderBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLogFilesFolderBrowse.Location = new System.Drawing.Point(513, 215);
            this.btnLogFilesFolderBrowse.Name = "btnLogFilesFolderBrowse";
            this.btnLogFilesFolderBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnLogFilesFolderBrowse.TabIndex = 15;
            this.btnLogFilesFolderBrowse.Text = "Open...";
            this.btnLogFilesFolderBrowse.UseVisualStyleBackColor = true;
            this.btnLogFilesFolderBrowse.Click += new System.EventHandler(this.btnLogFilesFolderBrowse_Click);
            // 
            // cbxAutoDisableTELBEZOUserWhenADUserIsDisabled
            // 
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDisabled.AutoSize = true;
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDisabled.Location = new System.Drawing.Point(12, 82);
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDisabled.Name = "cbxAutoDisableTELBEZOUserWhenADUserIsDisabled";
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDisabled.Size = new System.Drawing.Size(518, 17);
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDisabled.TabIndex = 3;
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDisabled.Text = "Automatically disable the TELBEZO user when the Active Directory user is disabled";
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDisabled.UseVisualStyleBackColor = true;
            // 
            // cbxAutoDisableTELBEZOUserWhenADUserIsDeleted
            // 
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDeleted.AutoSize = true;
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDeleted.Location = new System.Drawing.Point(12, 105);
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDeleted.Name = "cbxAutoDisableTELBEZOUserWhenADUserIsDeleted";
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDeleted.Size = new System.Drawing.Size(532, 17);
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDeleted.TabIndex = 4;
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDeleted.Text = "Automatically disable the TELBEZO user when the Active Directory user is deleted";
            this.cbxAutoDisableTELBEZOUserWhenADUserIsDeleted.UseVisualStyleBackColor = true;
            // 
            // lblDetailLevel
            // 
            this.lblDetailLevel.AutoSize = true;
            this.lblDetailLevel.Location = new System.Drawing.Point(10, 246);
            this.lblDetailLevel.Name = "lblDetailLevel";
            this.lblDetailLevel.Size = new System.Drawing.Size(81, 13);
            this.lblDetailLevel.TabIndex = 16;
            this.lblDetailLevel.Text = "Log detail level:";
            // 
            // cbxDetailLevel
            // 
            this.cbxDetailLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxDetailLevel.FormattingEnabled = true;
            this.cbxDetailLevel.Items.AddRange(new object[] {
            "Low",
            "High"});
            this.cbxDetailLevel.Location = new System.Drawing.Point(116, 243);
            this.cbxDetailLevel.Name = "cbxDetailLevel";
            this.cbxDetailLevel.Size = new System.Drawing.Size(121, 21);
            this.cbxDetailLevel.TabIndex = 17;
            // 
            // cbxSearchADUsingStrictChecking
            // 
            this.cbxSearchADUsingStrictChecking.AutoSize = true;
            this.cbxSearchADUsingStrictChecking.Location = new System.Drawing.Point(12, 288);
            this.cbxSearchADUsingStrictChecking.Name = "cbxSearchADUsingStrictChecking";
            this.cbxSearchADUsingStrictChecking.Size = new System.Drawing.Size(472, 17);
            this.cbxSearchADUsingStrictChecking.TabIndex = 22;
            this.cbxSearchADUsingStrictChecking.Text = "Search Active Directory using strict checking";
            this.cbxSearchADUsingStrictChecking.UseVisualStyleBackColor = true;
            // 
            // lblSearchScope
            // 
            this.lblSearchScope.AutoSize = true;
            this.lblSearchScope.Location = new System.Drawing.Point(12, 311);
            this.lblSearchScope.Name = "lblSearchScope";
            this.lblSearchScope.Size = new System.Drawing.Size(206, 13);
            this.lblSearchScope.TabIndex = 23;
            this.lblSearchScope.Text = "Active Directory search scope:";
            // 
            // pnlSearchScope
            // 
            this.pnlSearchScope.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSearchScope.Controls.Add(this.cbxGenerateADSynchRealTimeDebugLog);
            this.pnlSearchScope.Controls.Add(this.rboSearchCurrentDomainOnly);
            this.pnlSearchScope.Controls.Add(this.rboSearchAllDomainsInForest);
            this.pnlSearchScope.Location = new System.Drawing.Point(13, 327);
            this.pnlSearchScope.Name = "pnlSearchScope";
            this.pnlSearchScope.Size = new System.Drawing.Size(349, 73);
            this.pnlSearchScope.TabIndex = 24;
            // 
            // cbxGenerateADSynchRealTimeDebugLog
            // 
            this.cbxGenerateADSynchRealTimeDebugLog.AutoSize = true;
            this.cbxGenerateADSynchRealTimeDebugLog.Location = new System.Drawing.Point(16, 50);
            this.cbxGenerateADSynchRealTimeDebugLog.Name = "cbxGenerateADSynchRealTimeDebugLog";
            this.cbxGenerateADSynchRealTimeDebugLog.Size = new System.Drawing.Size(129, 17);
            this.cbxGenerateADSynchRealTimeDebugLog.TabIndex = 1;
            this.cbxGenerateADSynchRealTimeDebugLog.Text = "Generate debug log";
            this.cbxGenerateADSynchRealTimeDebugLog.UseVisualStyleBackColor = true;
            // 
            // rboSearchCurrentDomainOnly
            // 
            this.rboSearchCurrentDomainOnly.AutoSize = true;
            this.rboSearchCurrentDomainOnly.Location = new System.Drawing.Point(17, 22);
            this.rboSearchCurrentDomainOnly.Name = "rboSearchCurrentDomainOnly";
            this.rboSearchCurrentDomainOnly.Size = new System.Drawing.Size(172, 17);
            this.rboSearchCurrentDomainOnly.TabIndex = 0;
            this.rboSearchCurrentDomainOnly.Text = "Search the current domain only";
            this.rboSearchCurrentDomainOnly.UseVisualStyleBackColor = true;
            // 
            // rboSearchAllDomainsInForest
            // 
            this.rboSearchAllDomainsInForest.AutoSize = true;
            this.rboSearchAllDomainsInForest.Checked = true;
            this.rboSearchAllDomainsInForest.Location = new System.Drawing.Point(17, 4);
            this.rboSearchAllDomainsInForest.Name = "rboSearchAllDomainsInForest";
            this.rboSearchAllDomainsInForest.Size = new System.Drawing.Size(208, 17);
            this.rboSearchAllDomainsInForest.TabIndex = 0;
            this.rboSearchAllDomainsInForest.TabStop = true;
            this.rboSearchAllDomainsInForest.Text = "Search all domains in the current forest";
            this.rboSearchAllDomainsInForest.UseVisualStyleBackColor = true;
            // 
            // frmEditSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(597, 449);
            this.Controls.Add(this.lblSearchScope);
            this.Controls.Add(this.pnlSearchScope);
            this.Controls.Add(this.cbxSearchADUsingStrictChecking);
            this.Controls.Add(this.cbxDetailLevel);
            this.Controls.Add(this.lblDetailLevel);
            this.Controls.Add(this.cbxAutoDisableTELBEZOUserWhenADUserIsDeleted);
            this.Controls.Add(this.cbxAutoDisableTELBEZOUserWhenADUserIsDisabled);
            this.Controls.Add(this.btnLogFilesFolderBrowse);
            this.Controls.Add(this.lblLogFilesFolder);
            this.Controls.Add(this.txtDeleteLogFilesOlderThan);
            this.Controls.Add(this.cbxAutomaticResynchOnStartup);
            this.Controls.Add(this.lblDays);
            this.Controls.Add(this.cbxUnattendedResync);
            this.Controls.Add(this.txtLogFilesFolder);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.cbxAutoDeleteLogFiles);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.btnLogFilesFolderSelect);
            this.Controls.Add(this.cbxShowProgressDialogs);
            this.Controls.Add(this.cbxGenerateLogFiles);
            this.Controls.Add(this.cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers);
            this.Controls.Add(this.cbxUIShowLegendOnStartup);
            this.Controls.Add(this.cbxUIShowProcessingLogs);
            this.Controls.Add(this.cbxAddUsersDisabledInActiveDirectory);
            this.Controls.Add(this.pnlUnattendedTELBEZOUser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmEditSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.pnlUnattendedTELBEZOUser.ResumeLayout(false);
            this.pnlUnattendedTELBEZOUser.PerformLayout();
            this.pnlSearchScope.ResumeLayout(false);
            this.pnlSearchScope.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox cbxAddUsersDisabledInActiveDirectory;
        private System.Windows.Forms.CheckBox cbxShowProgressDialogs;
        private System.Windows.Forms.CheckBox cbxUIShowProcessingLogs;
        private System.Windows.Forms.CheckBox cbxUIShowLegendOnStartup;
        private System.Windows.Forms.CheckBox cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers;
        private System.Windows.Forms.Label lblUnattendedLoginUserEmailAddress;
        private System.Windows.Forms.Label lblUnattendedLoginUserPassword;
        private System.Windows.Forms.TextBox txtUnattendedLoginUserEmailAddress;
        private System.Windows.Forms.TextBox txtUnattendedLoginUserPassword;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.CheckBox cbxUnattendedResync;
        private System.Windows.Forms.Button btnTestLogin;
        private System.Windows.Forms.CheckBox cbxAutomaticResynchOnStartup;
        private System.Windows.Forms.Panel pnlUnattendedTELBEZOUser;
        private System.Windows.Forms.Label lblLogFilesFolder;
        private System.Windows.Forms.TextBox txtDeleteLogFilesOlderThan;
        private System.Windows.Forms.Label lblDays;
        private System.Windows.Forms.TextBox txtLogFilesFolder;
        private System.Windows.Forms.CheckBox cbxAutoDeleteLogFiles;
        private System.Windows.Forms.Button btnLogFilesFolderSelect;
        private System.Windows.Forms.CheckBox cbxGenerateLogFiles;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.Button btnLogFilesFolderBrowse;
        private System.Windows.Forms.CheckBox cbxAutoDisableTELBEZOUserWhenADUserIsDisabled;
        private System.Windows.Forms.CheckBox cbxAutoDisableTELBEZOUserWhenADUserIsDeleted;
        private System.Windows.Forms.Label lblDetailLevel;
        private System.Windows.Forms.ComboBox cbxDetailLevel;
        private System.Windows.Forms.CheckBox cbxSearchADUsingStrictChecking;
        private System.Windows.Forms.Label lblSearchScope;
        private System.Windows.Forms.Panel pnlSearchScope;
        private System.Windows.Forms.RadioButton rboSearchCurrentDomainOnly;
        private System.Windows.Forms.RadioButton rboSearchAllDomainsInForest;
        private System.Windows.Forms.CheckBox cbxGenerateADSynchRealTimeDebugLog;
    }
}
