/*
 * Lists Revit backup files found under a chosen folder (names matching *.0??.rfa, .rte, .rft or
 * .rvt) in a checked list and deletes the checked ones after two confirmations. The host must call
 * Initialize after construction. Until it sets m_bInitialized, ReloadBackupFilesList returns at
 * once and the folder, checkbox and key handlers do nothing. Each path that changes the folder or
 * search scope, and each deletion, ends by rebuilding the list from disk through
 * ReloadBackupFilesList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using TELBEZO;
using TELBEZO.Revit.SharedParametersFileTools;
using TELBEZO.Revit.FileReader;

namespace RevitFamilyTools
{
    internal class ctlClearBackups : UserControl
    {
        /// <summary>
        /// Gate shared by ReloadBackupFilesList and the change handlers, so events raised while the
        /// designer or Initialize set control values trigger no disk scan.
        /// </summary>
        bool m_bInitialized = false;

        public ctlClearBackups()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both the reload call and the Text assignment run while m_bInitialized is still false, so
        /// neither scans the folder; the flag only arms later events.
        /// </summary>
        public void Initialize()
        {
            ReloadBackupFilesList();
            txtClearBackupsParentFolder.Text = FileReader.DefaultRevitFileLocation;

            m_bInitialized = true;
        }

        public void SaveSettings()
        {
        }

        #region Revit Backup Clean Up
        /// <summary>
        /// The list items are full paths, so checking state is all these selection buttons change;
        /// nothing touches disk until Delete Selected.
        /// </summary>
        private void btnSelectAllRevitBackupFiles_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < clbRevitBackupFilesFound.Items.Count; i++)
                clbRevitBackupFilesFound.SetItemChecked(i, true);
        }

        private void btnDeselectAllRevitBackupFiles_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < clbRevitBackupFilesFound.Items.Count; i++)
                clbRevitBackupFilesFound.SetItemChecked(i, false);
        }

        private void btnInvertRevitBackupFileSelections_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < clbRevitBackupFilesFound.Items.Count; i++)
                clbRevitBackupFilesFound.SetItemChecked(i, !clbRevitBackupFilesFound.GetItemChecked(i));
        }

        private void btnRefreshRevitBackupFiles_Click(object sender, EventArgs e)
        {
            ReloadBackupFilesList();
        }

        /// <summary>
        /// Confirms twice, the second time listing every checked path sorted. It then deletes with
        /// a progress dialog, reports a count and size, and reloads the list so deleted entries
        /// disappear.
        /// </summary>
        private void btnDeleteSelectedBackupFiles_Click(object sender, EventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("Selected rvt files will be deleted.\n\nDo you want to continue?", frmMain.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // Items were added as strings by ReloadBackupFilesList, so the cast to string
                // holds.
                List<string> lf = new List<string>();

                for (int i = 0; i < clbRevitBackupFilesFound.Items.Count; i++)
                    if (clbRevitBackupFilesFound.GetItemChecked(i))
                        lf.Add((string)clbRevitBackupFilesFound.Items[i]);

                string sWarning = "The following rvt files/safety version backups will be deleted and cannot be restored.\n\n";
                sWarning = sWarning + string.Join("\n", lf.OrderBy(x => x).ToArray());


                if (System.Windows.Forms.MessageBox.Show(sWarning + "\n\nDo you want to continue?", frmMain.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // The megabyte total below is summed before deleting, skipping paths that no
                    // longer exist. Integer division truncates and then 1 is added, so 3,500,000
                    // bytes gives 3 + 1 = 4, and an empty selection gives 1.
                    Cursor.Current = Cursors.WaitCursor;

                    // Convert bytes to megabytes (minimum 1 MB)
                    int iTotalMegabytes = (int)(1 + lf.Select(f => new FileInfo(f)).Where(fi => fi.Exists).Sum(fi => fi.Length) / (1024 * 1024));

                    TELBEZO.CommonDialogs.PleaseWait.Activate("Removing Selected File(s)...");
                    int iPWTracker = 0;

                    foreach (string s in lf)
                    {
                        // Post-increment makes the first call report 0; with 4 files the steps are
                        // 0, 25, 50, 75. An empty list never enters the loop, so the division by
                        // lf.Count never runs with zero.
                        TELBEZO.CommonDialogs.PleaseWait.Increment(100 * iPWTracker++ / lf.Count, "");

                        FileInfo oFile = new FileInfo(s);

                        // Delete if file exists
                        try
                        {
                            // IO and access errors are swallowed per file so one locked or
                            // read-only file does not stop the rest; the file simply stays and
                            // reappears after the reload.
                            if (oFile.Exists)
                                File.Delete(s);
                        }
                        catch (IOException)
                        {
                        }
                        catch (UnauthorizedAccessException)
                        {
                        }
                    }

                    TELBEZO.CommonDialogs.PleaseWait.End();

                    // iPWTracker ends equal to lf.Count, so this count includes files that were
                    // missing or failed to delete.
                    string message = String.Format("{0:N0}", iPWTracker) + " file(s) ("
                                        + (iTotalMegabytes > 0 ? String.Format("{0:0,0} MB", iTotalMegabytes) : "<1 MB")
                                        + ") deleted." + Environment.NewLine + Environment.NewLine
                                        + "Refreshing list...";

                    MessageBox.Show(message, frmMain.ProductName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);

                    // The reload re-reads disk, so the list shows whatever actually survived the
                    // deletion loop.
                    Cursor.Current = Cursors.WaitCursor;
                    ReloadBackupFilesList();
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Assigning Text already raises TextChanged, which reloads once initialized; the explicit
        /// reload below then scans a second time.
        /// </summary>
        private void btnBrowseClearBackupsParentFolder_Click(object sender, EventArgs e)
        {
            DialogResult result = fbdClearBackups.ShowDialog();
            if (result == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                txtClearBackupsParentFolder.Text = fbdClearBackups.SelectedPath;
                Cursor.Current = Cursors.WaitCursor;
                ReloadBackupFilesList();
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Toggling subfolder inclusion switches the SearchOption used by all four scans in
        /// ReloadBackupFilesList.
        /// </summary>
        private void chkClearBackupsRecursiveSearch_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bInitialized)
            {
                Cursor.Current = Cursors.WaitCursor;
                ReloadBackupFilesList();
                Cursor.Current = Cursors.Default;
            }
        }

        private void txtClearBackupsParentFolder_TextChanged(object sender, EventArgs e)
        {
            if (m_bInitialized)
            {
                Cursor.Current = Cursors.WaitCursor;
                ReloadBackupFilesList();
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// KeyPress fires before the typed character reaches Text, so this reload sees the previous
        /// text; TextChanged follows with the new text.
        /// </summary>
        private void txtClearBackupsParentFolder_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (m_bInitialized)
            {
                Cursor.Current = Cursors.WaitCursor;
                ReloadBackupFilesList();
                Cursor.Current = Cursors.Default;
            }

            // Marking Enter handled stops the single-line TextBox from processing it further.
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Rebuilds the label and list from disk for the folder in the text box, honoring the
        /// subfolder checkbox.
        /// </summary>
        private void ReloadBackupFilesList()
        {
            if (!m_bInitialized)
                return;

            // A blank or nonexistent folder empties the list and restores the placeholder label
            // instead of letting DirectoryInfo enumeration throw.
            if (string.IsNullOrWhiteSpace(txtClearBackupsParentFolder.Text) || !Directory.Exists(txtClearBackupsParentFolder.Text))
            {
                lblRevitBackupFilesFound.Text = "Backup file(s) found:  <>...";
                clbRevitBackupFilesFound.Items.Clear();
                return;
            }

            DirectoryInfo oDirectoryInfo = new DirectoryInfo(txtClearBackupsParentFolder.Text);

            List<string> lf = new List<string>();
            // One enumeration per extension; results are gathered in extension order and only put
            // in path order by the sort before display.
            lf.AddRange(oDirectoryInfo.EnumerateFiles("*.0??.rfa", chkClearBackupsRecursiveSearch.Checked ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Select(x => x.FullName).ToArray<string>());
            lf.AddRange(oDirectoryInfo.EnumerateFiles("*.0??.rte", chkClearBackupsRecursiveSearch.Checked ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Select(x => x.FullName).ToArray<string>());
            lf.AddRange(oDirectoryInfo.EnumerateFiles("*.0??.rft", chkClearBackupsRecursiveSearch.Checked ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Select(x => x.FullName).ToArray<string>());
            lf.AddRange(oDirectoryInfo.EnumerateFiles("*.0??.rvt", chkClearBackupsRecursiveSearch.Checked ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Select(x => x.FullName).ToArray<string>());

            lblRevitBackupFilesFound.Text = "Backup file(s) found:  " + String.Format("{0:N0}", lf.Count) + "...";
            clbRevitBackupFilesFound.Items.Clear();
            // Items are sorted full paths, which the delete handler reads back by index.
            clbRevitBackupFilesFound.Items.AddRange(lf.OrderBy(x => x).ToArray());

            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The designer starts this checkbox checked, so the first scan includes subfolders.
        /// </summary>
        internal System.Windows.Forms.CheckBox chkClearBackupsRecursiveSearch;
        internal System.Windows.Forms.Button btnRefreshRevitBackupFiles;
        internal System.Windows.Forms.Button btnDeleteSelectedBackupFiles;
        internal System.Windows.Forms.Button btnInvertRevitBackupFileSelections;
        internal System.Windows.Forms.Button btnDeselectAllRevitBackupFiles;
        internal System.Windows.Forms.Button btnSelectAllRevitBackupFiles;
        internal System.Windows.Forms.CheckedListBox clbRevitBackupFilesFound;
        internal System.Windows.Forms.Label lblRevitBackupFilesFound;
        internal System.Windows.Forms.Button btnBrowseClearBackupsParentFolder;
        internal System.Windows.Forms.TextBox txtClearBackupsParentFolder;
        internal System.Windows.Forms.Label lblClearBackupsParentFolder;
        internal System.Windows.Forms.FolderBrowserDialog fbdClearBackups;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the text box, checkbox and all six buttons to the handlers above; the checked list
        /// has no handler, and CheckOnClick lets one click toggle an item.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkClearBackupsRecursiveSearch = new System.Windows.Forms.CheckBox();
            this.btnRefreshRevitBackupFiles = new System.Windows.Forms.Button();
            this.btnDeleteSelectedBackupFiles = new System.Windows.Forms.Button();
            this.btnInvertRevitBackupFileSelections = new System.Windows.Forms.Button();
            this.btnDeselectAllRevitBackupFiles = new System.Windows.Forms.Button();
            this.btnSelectAllRevitBackupFiles = new System.Windows.Forms.Button();
            this.clbRevitBackupFilesFound = new System.Windows.Forms.CheckedListBox();
            this.lblRevitBackupFilesFound = new System.Windows.Forms.Label();
            this.btnBrowseClearBackupsParentFolder = new System.Windows.Forms.Button();
            this.txtClearBackupsParentFolder = new System.Windows.Forms.TextBox();
            this.lblClearBackupsParentFolder = new System.Windows.Forms.Label();
            this.fbdClearBackups = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // lblClearBackupsParentFolder
            // 
            this.lblClearBackupsParentFolder.AutoSize = true;
            this.lblClearBackupsParentFolder.Location = new System.Drawing.Point(12, 15);
            this.lblClearBackupsParentFolder.Name = "lblClearBackupsParentFolder";
            this.lblClearBackupsParentFolder.Size = new System.Drawing.Size(72, 13);
            this.lblClearBackupsParentFolder.TabIndex = 0;
            this.lblClearBackupsParentFolder.Text = "Parent folder:";
            // 
            // txtClearBackupsParentFolder
            // 
            this.txtClearBackupsParentFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtClearBackupsParentFolder.Location = new System.Drawing.Point(90, 12);
            this.txtClearBackupsParentFolder.Name = "txtClearBackupsParentFolder";
            this.txtClearBackupsParentFolder.Size = new System.Drawing.Size(420, 20);
            this.txtClearBackupsParentFolder.TabIndex = 1;
            this.txtClearBackupsParentFolder.TextChanged += new System.EventHandler(this.txtClearBackupsParentFolder_TextChanged);
            this.txtClearBackupsParentFolder.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtClearBackupsParentFolder_KeyPress);
            // 
            // btnBrowseClearBackupsParentFolder
            // 
            this.btnBrowseClearBackupsParentFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseClearBackupsParentFolder.Location = new System.Drawing.Point(516, 10);
            this.btnBrowseClearBackupsParentFolder.Name = "btnBrowseClearBackupsParentFolder";
            this.btnBrowseClearBackupsParentFolder.Size = new System.Drawing.Size(32, 23);
            this.btnBrowseClearBackupsParentFolder.TabIndex = 2;
            this.btnBrowseClearBackupsParentFolder.Text = "...";
            this.btnBrowseClearBackupsParentFolder.UseVisualStyleBackColor = true;
            this.btnBrowseClearBackupsParentFolder.Click += new System.EventHandler(this.btnBrowseClearBackupsParentFolder_Click);
            // 
            // chkClearBackupsRecursiveSearch
            // 
            this.chkClearBackupsRecursiveSearch.AutoSize = true;
            this.chkClearBackupsRecursiveSearch.Checked = true;
            this.chkClearBackupsRecursiveSearch.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkClearBackupsRecursiveSearch.Location = new System.Drawing.Point(90, 38);
            this.chkClearBackupsRecursiveSearch.Name = "chkClearBackupsRecursiveSearch";
            this.chkClearBackupsRecursiveSearch.Size = new System.Drawing.Size(115, 17);
            this.chkClearBackupsRecursiveSearch.TabIndex = 3;
            this.chkClearBackupsRecursiveSearch.Text = "Include subfolders";
            this.chkClearBackupsRecursiveSearch.UseVisualStyleBackColor = true;
            this.chkClearBackupsRecursiveSearch.CheckedChanged += new System.EventHandler(this.chkClearBackupsRecursiveSearch_CheckedChanged);
            // 
            // lblRevitBackupFilesFound
            // 
            this.lblRevitBackupFilesFound.AutoSize = true;
            this.lblRevitBackupFilesFound.Location = new System.Drawing.Point(12, 64);
            this.lblRevitBackupFilesFound.Name = "lblRevitBackupFilesFound";
            this.lblRevitBackupFilesFound.Size = new System.Drawing.Size(140, 13);
            this.lblRevitBackupFilesFound.TabIndex = 4;
            this.lblRevitBackupFilesFound.Text = "Backup file(s) found:  <>...";
            // 
            // clbRevitBackupFilesFound
            // 
            this.clbRevitBackupFilesFound.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.clbRevitBackupFilesFound.CheckOnClick = true;
            this.clbRevitBackupFilesFound.FormattingEnabled = true;
            this.clbRevitBackupFilesFound.HorizontalScrollbar = true;
            this.clbRevitBackupFilesFound.Location = new System.Drawing.Point(15, 82);
            this.clbRevitBackupFilesFound.Name = "clbRevitBackupFilesFound";
            this.clbRevitBackupFilesFound.Size = new System.Drawing.Size(420, 300);
            this.clbRevitBackupFilesFound.TabIndex = 5;
            // 
            // btnSelectAllRevitBackupFiles
            // 
            this.btnSelectAllRevitBackupFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectAllRevitBackupFiles.Location = new System.Drawing.Point(441, 82);
            this.btnSelectAllRevitBackupFiles.Name = "btnSelectAllRevitBackupFiles";
            this.btnSelectAllRevitBackupFiles.Size = new System.Drawing.Size(107, 23);
            this.btnSelectAllRevitBackupFiles.TabIndex = 6;
            this.btnSelectAllRevitBackupFiles.Text = "Select All";
            this.btnSelectAllRevitBackupFiles.UseVisualStyleBackColor = true;
            this.btnSelectAllRevitBackupFiles.Click += new System.EventHandler(this.btnSelectAllRevitBackupFiles_Click);
            // 
            // btnDeselectAllRevitBackupFiles
            // 
            this.btnDeselectAllRevitBackupFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeselectAllRevitBackupFiles.Location = new System.Drawing.Point(441, 111);
            this.btnDeselectAllRevitBackupFiles.Name = "btnDeselectAllRevitBackupFiles";
            this.btnDeselectAllRevitBackupFiles.Size = new System.Drawing.Size(107, 23);
            this.btnDeselectAllRevitBackupFiles.TabIndex = 7;
            this.btnDeselectAllRevitBackupFiles.Text = "Deselect All";
            this.btnDeselectAllRevitBackupFiles.UseVisualStyleBackColor = true;
            this.btnDeselectAllRevitBackupFiles.Click += new System.EventHandler(this.btnDeselectAllRevitBackupFiles_Click);
            // 
            // btnInvertRevitBackupFileSelections
            // 
            this.btnInvertRevitBackupFileSelections.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInvertRevitBackupFileSelections.Location = new System.Drawing.Point(441, 140);
            this.btnInvertRevitBackupFileSelections.Name = "btnInvertRevitBackupFileSelections";
            this.btnInvertRevitBackupFileSelections.Size = new System.Drawing.Size(107, 23);
            this.btnInvertRevitBackupFileSelections.TabIndex = 8;
            this.btnInvertRevitBackupFileSelections.Text = "Invert Selection";
            this.btnInvertRevitBackupFileSelections.UseVisualStyleBackColor = true;
            this.btnInvertRevitBackupFileSelections.Click += new System.EventHandler(this.btnInvertRevitBackupFileSelections_Click);
            // 
            // btnRefreshRevitBackupFiles
            // 
            this.btnRefreshRevitBackupFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefreshRevitBackupFiles.Location = new System.Drawing.Point(441, 169);
            this.btnRefreshRevitBackupFiles.Name = "btnRefreshRevitBackupFiles";
            this.btnRefreshRevitBackupFiles.Size = new System.Drawing.Size(107, 23);
            this.btnRefreshRevitBackupFiles.TabIndex = 9;
            this.btnRefreshRevitBackupFiles.Text = "Refresh";
            this.btnRefreshRevitBackupFiles.UseVisualStyleBackColor = true;
            this.btnRefreshRevitBackupFiles.Click += new System.EventHandler(this.btnRefreshRevitBackupFiles_Click);
            // 
            // btnDeleteSelectedBackupFiles
            // 
            this.btnDeleteSelectedBackupFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleteSelectedBackupFiles.Location = new System.Drawing.Point(441, 359);
            this.btnDeleteSelectedBackupFiles.Name = "btnDeleteSelectedBackupFiles";
            this.btnDeleteSelectedBackupFiles.Size = new System.Drawing.Size(107, 23);
            this.btnDeleteSelectedBackupFiles.TabIndex = 10;
            this.btnDeleteSelectedBackupFiles.Text = "Delete Selected";
            this.btnDeleteSelectedBackupFiles.UseVisualStyleBackColor = true;
            this.btnDeleteSelectedBackupFiles.Click += new System.EventHandler(this.btnDeleteSelectedBackupFiles_Click);
            // 
            // ctlClearBackups
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblClearBackupsParentFolder);
            this.Controls.Add(this.txtClearBackupsParentFolder);
            this.Controls.Add(this.btnBrowseClearBackupsParentFolder);
            this.Controls.Add(this.chkClearBackupsRecursiveSearch);
            this.Controls.Add(this.lblRevitBackupFilesFound);
            this.Controls.Add(this.clbRevitBackupFilesFound);
            this.Controls.Add(this.btnSelectAllRevitBackupFiles);
            this.Controls.Add(this.btnDeselectAllRevitBackupFiles);
            this.Controls.Add(this.btnInvertRevitBackupFileSelections);
            this.Controls.Add(this.btnRefreshRevitBackupFiles);
            this.Controls.Add(this.btnDeleteSelectedBackupFiles);
            this.Name = "ctlClearBackups";
            this.Size = new System.Drawing.Size(560, 395);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
