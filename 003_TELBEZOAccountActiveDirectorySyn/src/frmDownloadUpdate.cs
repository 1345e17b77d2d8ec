/*
 * Downloads an installer from a URL into a local folder while a modal dialog shows progress, then
 * reports the outcome through DialogResult and localFilePath. The constructor checks its
 * arguments, and the Shown event deletes any existing file at the target path before starting an
 * asynchronous WebClient download. Progress events update the bar, and the completion event sets
 * OK or Cancel, clears localFilePath on failure, and closes the dialog. The Cancel button asks for
 * confirmation, sets cancelRequested and calls CancelAsync, so the completion handler reports a
 * cancellation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace TELBEZO.Account.ActiveDirectory.Synchronizer
{
    internal class frmDownloadUpdate : Form
    {
        private WebClient webClient;

        private string installerUrl;
        private string installerFileName;

        /// <summary>
        /// Holds the full download path only while the download is pending or after it succeeds;
        /// every cancel or failure path resets it to an empty string.
        /// </summary>
        internal string localFilePath;
        private string installerInfo;

        /// <summary>
        /// Set only by a confirmed Cancel click; the completion handler checks it so a cancellation
        /// still counts even when the event's own Cancelled flag is false.
        /// </summary>
        private bool cancelRequested;

        private IContainer components;

        private Label lblProgressValue;
        private ProgressBar progressBar;
        private Label lblDownloadProgress;
        private Button btnCancel;

        public frmDownloadUpdate(string installerUrl, string installerFileName)
        {
            localFilePath = string.Empty;
            this.installerUrl = string.Empty;
            this.installerFileName = string.Empty;
            installerInfo = string.Empty;
            InitializeComponent();
            if (string.IsNullOrWhiteSpace(installerUrl)) {
                throw new ArgumentNullException("sInstallerUrl");
            }

            if (string.IsNullOrWhiteSpace(installerFileName)) {
                throw new ArgumentNullException("sInstallerFilename");
            }
            this.installerUrl = installerUrl;
            this.installerFileName = installerFileName;
            progressBar.Value = 0;
            btnCancel.Enabled = true;
            lblProgressValue.Text = "...";
            Refresh();
            Application.DoEvents();
        }

        private void frmDownloadUpdate_Shown(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.AppStarting;
            Cursor.Show();
            string sPath = Common.GetKnownFolderOrTempPath();
            localFilePath = Path.Combine(sPath, installerFileName);
            // Removing an earlier copy first means a stale file cannot pass as the new download;
            // if the file is locked, the dialog cancels without downloading.
            if (File.Exists(localFilePath)) {
                try {
                    File.Delete(localFilePath);
                } catch (Exception ex) {
                    MessageBox.Show(this, string.Format("File {0} is in use. {1}", localFilePath, ex.Message), "Installer File in Use", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    DialogResult = DialogResult.Cancel;
                    localFilePath = string.Empty;
                    return;
                }
            }

            webClient = new WebClient();
            webClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
            webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
            // DownloadFileAsync returns at once; the progress and completion handlers subscribed
            // above then drive the rest of the dialog.
            webClient.DownloadFileAsync(new Uri(installerUrl), localFilePath);
        }

        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try {
                Cursor.Current = Cursors.AppStarting;
                Cursor.Show();
                // ProgressPercentage runs from 0 to 100, matching the bar's default Maximum; any
                // exception while updating the UI is ignored so the download keeps going.
                progressBar.Value = e.ProgressPercentage;
                lblProgressValue.Text = e.ProgressPercentage + "%";
                Application.DoEvents();
            } catch {
            }
        }

        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            Cursor.Current = Cursors.Default;
            Cursor.Show();
            // Cancellation is checked before Error, so a confirmed Cancel that arrives just as the
            // download ends still yields Cancel rather than OK.
            if (cancelRequested || e.Cancelled) {
                DialogResult = DialogResult.Cancel;
                localFilePath = string.Empty;
            } else if (e.Error != null) {
                MessageBox.Show(this, string.Format("The installer could not be downloaded. {0}", e.Error.Message), "Installer Download Failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // Removes any partial file left by the failed transfer; a failed delete is ignored
                // because the result is already Cancel.
                try {
                    if (File.Exists(localFilePath)) {
                        File.Delete(localFilePath);
                    }
                } catch {
                }
                DialogResult = DialogResult.Cancel;
                localFilePath = string.Empty;
            } else {
                DialogResult = DialogResult.OK;
            }
            Refresh();
            Application.DoEvents();
            // DialogResult is set on every path above, so closing ends ShowDialog with that value.
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try {
                Cursor.Current = Cursors.Default;
                Cursor.Show();
                Application.DoEvents();
                // Declining restores the busy cursor and leaves the download running.
                if (MessageBox.Show(this, "Are you sure that you want to cancel the installer download?", "Confirm Download Cancellation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
                    Cursor.Current = Cursors.AppStarting;
                    Cursor.Show();
                    Application.DoEvents();
                    return;
                }
                cancelRequested = true;
                btnCancel.Enabled = false;
                Refresh();
                Application.DoEvents();
                // webClient stays null until the Shown handler starts a download.
                if (webClient != null) {
                    webClient.CancelAsync();
                }
            } catch {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(frmDownloadUpdate));
            lblProgressValue = new Label();
            progressBar = new ProgressBar();
            lblDownloadProgress = new Label();
            btnCancel = new Button();
            SuspendLayout();
            lblProgressValue.Anchor = AnchorStyles.Top;
            lblProgressValue.Location = new Point(188, 66);
            lblProgressValue.Name = "ProgressValueLabel";
            lblProgressValue.Size = new Size(100, 14);
            lblProgressValue.TabIndex = 11;
            lblProgressValue.Text = "0%";
            lblProgressValue.TextAlign = ContentAlignment.TopCenter;
            progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            progressBar.Location = new Point(120, 39);
            progressBar.Name = "ProgressBar";
            progressBar.Size = new Size(237, 23);
            progressBar.TabIndex = 9;
            lblDownloadProgress.AutoSize = true;
            lblDownloadProgress.Location = new Point(7, 43);
            lblDownloadProgress.Name = "label1";
            lblDownloadProgress.Size = new Size(101, 13);
            lblDownloadProgress.TabIndex = 8;
            lblDownloadProgress.Text = "Download Progress:";
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.Location = new Point(363, 39);
            btnCancel.Name = "CancelButton";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 10;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(444, 111);
            ControlBox = false;
            Controls.Add(lblProgressValue);
            Controls.Add(progressBar);
            Controls.Add(lblDownloadProgress);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            Name = "frmDownloadUpdate";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Download Latest Updates";
            Shown += frmDownloadUpdate_Shown;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
