/*
 * Scans a chosen folder for .rfa files, reads each one's version through the static
 * RevitFileVersion class, and shows the results in a grid that is bound through a BindingSource to
 * the single FileVersions table of a DataSet. After a scan that found at least one file, the table
 * is saved as an XML log, and Reload List reads that log back into the same table. A detecting
 * flag blocks reentry, because the scan loop pumps messages and button clicks can run mid-scan.
 * The folder path and the subfolder option can be written to user settings by SaveSettings.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.IO;
using TELBEZO.Revit.SharedParametersFileTools;
using TELBEZO.RET.Common;

namespace RevitFamilyTools
{
    internal partial class ctlFileVersionDetector : UserControl
    {
        private bool m_bInitialized;
        /// <summary>
        /// True only while a detect run is in progress. DoEvents inside the scan loop lets clicks
        /// be handled, so both the Refresh and Detect handlers return early while it is set.
        /// </summary>
        private bool m_bDetecting;

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public ctlFileVersionDetector()
        {
            InitializeComponent();
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public void Initialize()
        {
            m_bInitialized = true;
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public void SaveSettings()
        {
            Properties.Settings.Default.FileVersionDetector_ParentFolder = this.txtParentFolder.Text;
            Properties.Settings.Default.FileVersionDetector_Recursive = this.chkRecursive.Checked;
            Properties.Settings.Default.Save();
        }


        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        private void btnBrowseParentFolder_Click(object sender, EventArgs e)
        {
            // Only an OK result replaces the path; cancelling leaves the current text as it is.
            if (DialogResult.OK == this.folderBrowserDialog1.ShowDialog())
            {
                this.txtParentFolder.Text = this.folderBrowserDialog1.SelectedPath;
            }
        }
        
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (m_bDetecting)
                return;
            ReloadDetectedFilesList();
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        private void btnDetectVersions_Click(object sender, EventArgs e)
        {
            if (m_bDetecting)
                return;
            // Cleared in finally so that an exception escaping DetectVersionsEngine does not leave
            // both buttons permanently ignored.
            m_bDetecting = true;
            try
            {
                DetectVersionsEngine();
            }
            finally
            {
                m_bDetecting = false;
            }
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        private void btnCopyGridToClipboard_Click(object sender, EventArgs e)
        {
            // Every cell must be selected because GetClipboardContent copies only the selection.
            // It returns null when nothing is selected (for example an empty grid), hence the
            // check before touching the clipboard.
            this.dgvRevitFiles.SelectAll();
            this.dgvRevitFiles.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            DataObject dataObj = this.dgvRevitFiles.GetClipboardContent();
            if (dataObj != null)
                Clipboard.SetDataObject(dataObj);
            this.dgvRevitFiles.ClearSelection();
        }
        
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        private void ReloadDetectedFilesList()
        {
            try
            {
                // Empties every table in the DataSet first, so a missing log file simply leaves
                // the grid empty.
                this.m_oFileVersionsDS.Clear();

                if (File.Exists(RevitFileVersion.FileVersionsLogXML))
                {
                    using (FileStream oStream = new FileStream(RevitFileVersion.FileVersionsLogXML, FileMode.Open))
                    {
                        this.m_oFileVersionsDS.ReadXml(oStream, XmlReadMode.ReadSchema);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed read may have loaded some rows, so the table is cleared again rather
                // than showing a partial list.
                this.m_oFileVersionsDS.Tables[0].Clear();
                MessageBox.Show("Unable to load contents of file list history." + Environment.NewLine + Environment.NewLine +
                        "File:" + RevitFileVersion.FileVersionsLogXML + Environment.NewLine +
                        "Error: " + ex.Message + Environment.NewLine,
                        "Error Detecting Files",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        private void DetectVersionsEngine()
        {
            Cursor oOriginalCursor = Cursor.Current;

            // Both folder checks return before the wait cursor is set, so there is no cursor to
            // restore on these paths.
            if (string.IsNullOrEmpty(this.txtParentFolder.Text))
            {
                MessageBox.Show("Please select a valid folder before attempting to detect versions.",
                           "Folder Not Specified",
                           MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!Directory.Exists(this.txtParentFolder.Text))
            {
                MessageBox.Show("Please select a valid folder before attempting to detect versions.",
                        "Folder Does Not Exist",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Cursor.Current = Cursors.WaitCursor;

            // The old rows are cleared and the grid is refreshed before scanning, so results from
            // an earlier run never mix with the new ones.
            this.m_oFileVersionsDS.Tables[0].Clear();
            this.bsFileVersions.ResetBindings(false);

            try
            {
                SearchOption searchType = SearchOption.TopDirectoryOnly;
                if (this.chkRecursive.Checked)
                    searchType = SearchOption.AllDirectories;

                // With Search Subfolders checked, every nested folder is searched too. If the
                // listing itself throws, the outer catch reports it and the table stays empty.
                string[] aFiles = Directory.GetFiles(this.txtParentFolder.Text, "*.rfa", searchType);
                foreach (string file in aFiles)
                {
                    try
                    {
                        // The file must be assigned before reading ShortFileName, BuildVersion and
                        // BuildDate, since those values are read from the same static class right
                        // after.
                        RevitFileVersion.LongFileName = file;
                        DataRow drNew = this.m_oFileVersionsDS.Tables[0].NewRow();
                        drNew["ShortFileName"] = RevitFileVersion.ShortFileName;
                        drNew["FileName"] = file;
                        drNew["Version"] = RevitFileVersion.BuildVersion;
                        // BuildDate can be null; the cell is then left unset. Otherwise it is
                        // formatted as month/day/year with a 12-hour time and an AM/PM marker.
                        if (RevitFileVersion.BuildDate != null)
                        {
                            drNew["BuildDate"] = ((DateTime)RevitFileVersion.BuildDate).ToString("MM/dd/yyyy hh:mm tt");
                        }

                        this.m_oFileVersionsDS.Tables[0].Rows.Add(drNew);
                        // Refreshing the bindings and pumping messages after each row makes the
                        // grid grow as files are read instead of only at the end.
                        this.bsFileVersions.ResetBindings(false);
                        System.Windows.Forms.Application.DoEvents();
                    }
                    catch (Exception ex)
                    {
                        // A failure on one file shows a message and moves on to the next; the row
                        // is not added because Rows.Add comes after every read.
                        MessageBox.Show("Unable to parse file version." + Environment.NewLine + Environment.NewLine +
                          "File:" + file + Environment.NewLine +
                          "Error: " + ex.Message + Environment.NewLine,
                          "Error Detecting Files",
                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }                    
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to detect contents of folder." + Environment.NewLine + Environment.NewLine +
                        "Folder: " + this.txtParentFolder.Text + Environment.NewLine +
                        "Error: " + ex.Message + Environment.NewLine,
                        "Unable to Detect Versions",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            }                

            Cursor.Current = oOriginalCursor;

            // The log is rewritten only when the scan produced rows, so an empty scan leaves the
            // previous log untouched. The schema is written alongside the data so
            // ReloadDetectedFilesList can read it back with ReadSchema.
            if (this.bsFileVersions.Count > 0)
            {
                using (FileStream stream = new FileStream(RevitFileVersion.FileVersionsLogXML, System.IO.FileMode.Create))
                {
                    this.m_oFileVersionsDS.WriteXml(stream, XmlWriteMode.WriteSchema);
                    stream.Flush();
                }
            }
        }
    }
}
