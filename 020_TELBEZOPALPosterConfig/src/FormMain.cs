/*
 * A Windows Forms dialog that edits the poster service's settings (host address, queue and log
 * folders, days to keep log files, a warnings checkbox), checks them, and saves them through
 * ServiceSettings. Init copies the stored settings into the controls and then snapshots them into
 * the m_LastGood fields, so Cancel can detect edits and roll them back. The local/cloud radio pair
 * decides whether the host is stored as "(local)" or as the typed URL, and which arguments the
 * poster executable is started with. Test checks the entries and log folder access, starts the
 * poster with --compile, saves quietly, then sends an HTTP GET to the host's TestEndpoint. Init
 * must be called after construction, because the constructor only builds the controls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using TELBEZO.PAL.CommonSettings;
using TELBEZO.PAL.PosterConfig;


namespace TELBEZO.PAL.PosterConfig
{
    public partial class FormMain : Form
    {
		/* FIELDS *********************************************************************************/

        /// <summary>
        /// ID of organisation in Cloud HIVE
        /// </summary>
        private Guid     _OrganizationId;

        /// <summary>
        /// Cloud HIVE function key, to define features on tenant
        /// </summary>
        private string   _FunctionKey;


        /// <summary>
        /// Set only by the constructor and read only by Init. The radio state Init sets from it is
        /// then replaced by Settings_RestoreInitial, which works the mode out from the stored
        /// DatabaseServer.
        /// </summary>
        private bool     m_IsCloud;

        
        // These hold last-known-good data.  The user can change the UI data and back off without losing the "known-good".

        private string   m_LastGood_Host;
        private string   m_LastGood_QueuePath;
        private string   m_LastGood_LogPath;
        /// <summary>
        /// Holds "MODE CLOUD" or "MODE LOCAL". HaveSettingsChanged tests it with StartsWith and
        /// SetPostModeDisplay with equality, so it is null until Init runs Settings_SetLastGood.
        /// </summary>
        private string   m_LastGood_PostMode;
        /// <summary>
        /// Filled by Int32.Parse of txtDays in Settings_SetLastGood, so non-numeric or overflowing
        /// text in txtDays throws at that point.
        /// </summary>
        private int      m_LastGood_Days;

        /// <summary>
        /// Both flags are set only at the end of BtnTest_Click, to the overall test result and to
        /// true.
        /// </summary>
        private bool     m_TestRun;
        private bool     m_TestPassed;

        /// <summary>
        /// Host text shown in local mode, and the fallback that RadCloud_CheckedChanged starts from
        /// when no server is stored.
        /// </summary>
        private readonly string m_URL = "http://localhost:7080/";
        
        /// <summary>
        /// Null until TestService runs in local mode and copies the host text here. Poster_Launch
        /// and BtnTest_Click use it as the --port value, and RadLocal_CheckedChanged puts it back
        /// into txtHost.
        /// </summary>
        private string   m_initLocalUrl;

        /// <summary>
        /// Replaced by TestLogFolder and by Settings_Save with a logger bound to the chosen log
        /// folder, so later log calls write there.
        /// </summary>
        private PALLogger      m_Logger;
        /// <summary>
        /// Loaded once in the constructor. Settings_Save changes its properties in memory before
        /// the folder checks, so a failed save still leaves the new values on this object.
        /// </summary>
        private ServiceSettings m_Settings;

        /* Constructor ****************************************************************************/


        public FormMain(bool isCloud)
        {
            m_IsCloud = isCloud;
            m_Settings = new ServiceSettings();
            m_Logger = new PALLogger();

            // Controls exist after this call, but they hold designer defaults (for example txtDays
            // "31") until Init loads the stored settings.
            InitializeComponent();
        }


        /// <summary>
        /// Initialize the Screen
        /// </summary>
        public void Init()
        {
            gbDataService.Text = WmxTranslations.DATA_SERVER;
            this.Text = WmxTranslations.MAIN_WINDOW_TITLE;

            grpResults.Text = WmxTranslations.RESULTS_BOX;
            chkLogWarningsPre2018.Text = WmxTranslations.LOG_PRE_2018_WARNINGS;

            BtnTest.Text = WmxTranslations.BUTTON_TEST;
            BtnSave.Text = WmxTranslations.BUTTON_SAVE;
            BtnCancel.Text = WmxTranslations.BUTTON_EXIT;

            // Checking RadCloud raises RadCloud_CheckedChanged, which may rewrite txtHost.
            // Settings_RestoreInitial then sets the host and both radios again.
            if (m_IsCloud)
            {
                RadCloud.Checked = true;
            }

            // Restore comes first so that the last-known-good snapshot matches exactly what the
            // controls now show. Settings_SetLastGood parses txtDays, which here comes from an int
            // setting.
            Settings_RestoreInitial();
            Settings_SetLastGood();
        }


        #region FUNCTIONALITY

        /// <summary>
        /// Have any settings been modified (since previous check)
        /// </summary>
        /// <returns>True if changed</returns>
        private bool HaveSettingsChanged()
        {
            // OR-chain of text comparisons against the snapshot. The warnings checkbox is not
            // compared. Days are compared as text, so after a snapshot of 31, typing "031" counts
            // as a change even though it parses to the same number.
            bool modified = false;
            string mode = RadCloud.Checked ? "MODE CLOUD" : "MODE LOCAL";

            modified = modified || m_LastGood_Host != txtHost.Text;
            modified = modified || m_LastGood_QueuePath != txtQueuePath.Text;
            modified = modified || m_LastGood_LogPath != txtLogPath.Text;
            // StartsWith on the snapshot throws if m_LastGood_PostMode is still null, so this
            // needs Init to have run.
            modified = modified || false == m_LastGood_PostMode.StartsWith(mode);
            modified = modified || m_LastGood_Days.ToString() != txtDays.Text;

            return modified;
        }
          
        /// <summary>
        /// Shows the folder dialog starting at the current log path. Returns the chosen folder, or
        /// null if the user cancels, and leaves the text boxes unchanged.
        /// </summary>
        private string PickPath(string FolderUse)
        {
            string selectedPath = null;

            folderBrowserDialog1.Description = "Select LOG folder";
            folderBrowserDialog1.SelectedPath = txtLogPath.Text;

            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                selectedPath = folderBrowserDialog1.SelectedPath;
            }

            return selectedPath;
        }

        /// <summary>
        /// Derives both radios from the snapshot string. A value matching neither leaves both
        /// unchecked. Each change raises the CheckedChanged handlers.
        /// </summary>
        private void SetPostModeDisplay()
        {
            RadLocal.Checked = m_LastGood_PostMode == "MODE LOCAL";
            RadCloud.Checked = m_LastGood_PostMode == "MODE CLOUD";
        }


        /// <summary>
        /// Restore Initial Default Data
        /// </summary>
        private void Settings_RestoreInitial()
        {
            // A null or "(local)" server means local mode. Local mode shows m_URL instead of the
            // literal "(local)", and any other stored value is shown as typed, with Cloud checked.
            bool postMode = m_Settings.DatabaseServer == null || m_Settings.DatabaseServer == "(local)";
            txtHost.Text = postMode ? m_URL : m_Settings.DatabaseServer;
            RadLocal.Checked = postMode;
            RadCloud.Checked = !postMode;

            txtQueuePath.Text = m_Settings.QueueDirectory;
            txtLogPath.Text = m_Settings.LogDirectory;
            txtDays.Text = m_Settings.DaysToKeepFiles.ToString();
            chkLogWarningsPre2018.Checked = m_Settings.LogWarningsPre2018;

            // Kept in fields. Poster_Launch and the cloud branch of BtnTest_Click only start the
            // poster when this ID is not Guid.Empty.
            _OrganizationId = m_Settings.Id;
            _FunctionKey = m_Settings.ServerFunctionKey;
        }

        /// <summary>
        /// Restore last-known-good data
        /// </summary>
        private void Settings_RestoreLastGood()
        {
            // The host is written before SetPostModeDisplay, whose radio changes can run the
            // CheckedChanged handlers and overwrite txtHost again. The warnings checkbox is not
            // restored.
            txtHost.Text = m_LastGood_Host;
            SetPostModeDisplay();
            txtQueuePath.Text = m_LastGood_QueuePath;
            txtLogPath.Text = m_LastGood_LogPath;
            txtDays.Text = m_LastGood_Days.ToString();
        }

        /// <summary>
        /// Save current data as new Last-Known-Good.
        /// </summary>
        private void Settings_SetLastGood()
        {
            m_LastGood_Host = txtHost.Text;
            m_LastGood_QueuePath = txtQueuePath.Text;
            m_LastGood_LogPath = txtLogPath.Text;
            m_LastGood_PostMode = RadCloud.Checked ? "MODE CLOUD" : "MODE LOCAL";
            // Throws FormatException or OverflowException for unparsable text. Callers reach this
            // only after Init or after ValidateEntries has passed.
            m_LastGood_Days = Int32.Parse(txtDays.Text);
        }

        /// <summary>
        /// Test a path to see if it is valid
        /// </summary>
        /// <param name="path">path to test</param>
        /// <returns>True if good</returns>
        private bool TestLogFolder(string path)
        {
            // The form's logger is replaced even when access fails, so later logging targets this
            // path.
            m_Logger = new PALLogger(path);

            return m_Logger.HaveFolderAccess;
        }

        /// <summary>
        /// Save the settings
        /// </summary>
        /// <returns>Result - true if worked</returns>
        private bool Settings_Save(bool showMessage)
        {
            // Validation comes first, then the in-memory settings are updated, then the non-empty
            // folder paths are checked, and only then is anything written. The last-known-good
            // snapshot is refreshed only when every step succeeds.
            bool ok = true;

            if (ValidateEntries(out string message))
            {
                m_LastGood_PostMode = RadCloud.Checked ? "MODE CLOUD" : "MODE LOCAL";
                m_LastGood_LogPath = txtLogPath.Text;

                // Fills in "poster" only when no location key is stored, so an existing key is
                // never overwritten.
                if (m_Settings.OrganizationLocationKey == null)
                {
                    m_Settings.OrganizationLocationKey = "poster";
                }

                m_Settings.QueueDirectory = txtQueuePath.Text;
                m_Settings.LogDirectory = txtLogPath.Text;
                // Safe to parse here because ValidateEntries only passes days text that
                // Int16.TryParse accepts as greater than zero, i.e. 1 to 32767.
                m_Settings.DaysToKeepFiles = Int32.Parse(txtDays.Text);
                m_Settings.DatabaseServer  = txtHost.Text;
                m_Settings.LogWarningsPre2018 = chkLogWarningsPre2018.Checked;

                // An empty path skips its folder check, so empty queue or log paths do not block
                // the save.
                if (!String.IsNullOrEmpty(txtQueuePath.Text))
                {
                    ok = TestPath(txtQueuePath.Text, out message);
                }

                if (ok)
                {
                    if (!String.IsNullOrEmpty(txtLogPath.Text))
                    {
                        ok = TestPath(txtLogPath.Text, out message);
                    }
                }

                if (ok)
                {
                    // Replaces the host written above: local mode stores the marker "(local)",
                    // which Settings_RestoreInitial and BtnCancel_Click recognise, instead of the
                    // URL shown.
                    m_Settings.DatabaseServer = RadLocal.Checked ? "(local)" : txtHost.Text;
                    m_Settings.Save();

                    if (showMessage)
                    {
                        MessageBox.Show(WmxTranslations.MSG_SAVED, WmxTranslations.MSG_SAVED_TITLE, MessageBoxButtons.OK);
                    }
                }
                else
                {
                    MessageBox.Show(message, WmxTranslations.TEST_RESULTS_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                // Rebinds the logger to the stored log directory whether or not the folder checks
                // passed.
                m_Logger = new PALLogger(m_Settings.LogDirectory);
            }
            else
            {
                ok = false;
                MessageBox.Show(message, WmxTranslations.TEST_RESULTS_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            if (ok)
            {
                Settings_SetLastGood();
            }

            return ok; 
           
        }

        /// <summary>
        /// Check if entries and UI are valid
        /// </summary>
        /// <param name="message">Validation message if problem</param>
        /// <returns>true if valid</returns>
        private bool ValidateEntries(out string message)
        {
            // The message starts as the valid text and each failed rule changes it. The result is
            // simply whether it still equals MSG_VALID, so several failures can build up in one
            // message.
            message = WmxTranslations.MSG_VALID;

            var rx = new Regex(@"^http(s)?://([\w-]+.)+[\w-]+(/[\w- ;,./?%&=]*)?$");
            var validHostName = rx.IsMatch(txtHost.Text);

            // In Cloud mode the host is a well-formed URL in the cloud domain.
            if (RadCloud.Checked == true &&
                (false == (txtHost.Text.Contains("hivecloud.example") &&
                validHostName)))
            {
                // The host rule only applies in cloud mode. The URL must both match the pattern
                // and contain the cloud domain text.
                message = String.Format(WmxTranslations.MSG_INVALID_HOST, txtHost.Text);
            }

            // When TryParse fails, d is 0, so "abc", "" and "40000" (too large for Int16) all fail
            // the days rule below, just like "0" or "-5".
            var days = Int16.TryParse(txtDays.Text, out short d);

            if (d <= 0)
            {
                message += "\n\n" + WmxTranslations.MSG_INVALID_DAYS;
            }

            return message == WmxTranslations.MSG_VALID;
        }

        /// <summary>
        /// Test a path
        /// </summary>
        /// <param name="path">Path to test</param>
        /// <param name="message">Validation message if problem</param>
        /// <returns>true if good</returns>
        private bool TestPath(string path, out string message)
        {
            // Directory.Exists returns false for null, empty or whitespace paths, so for such
            // input the second message replaces the first and MSG_PATH_INVALID is what the user
            // sees.
            message = WmxTranslations.MSG_VALID;

            if (String.IsNullOrWhiteSpace(path))
            {
                message = String.Format(WmxTranslations.MSG_LOG_PATH_INVALID, Environment.NewLine, path);
            }

            if (!Directory.Exists(path))
            {
                message = String.Format(WmxTranslations.MSG_PATH_INVALID, Environment.NewLine, path);
            }

            return message == WmxTranslations.MSG_VALID;
        }

        /// <summary>
        /// Check if we can start / stop the server
        /// </summary>
        /// <returns>true if can operate service</returns>
        private bool TestService(string mode, out string message)
        {
            bool result = true;
            message = WmxTranslations.MSG_VALID;

            if (mode == "MODE LOCAL" && RadLocal.Checked == false)
            {
                RadLocal.Checked = true;
            }
            else
            if (txtHost.Text.Contains("hivecloud.example") &&
                false == (txtHost.Text.StartsWith("http:") || txtHost.Text.StartsWith("https:")))
            {
                txtHost.Text = "https://" + txtHost.Text;
            }

            if (mode == "MODE LOCAL" && RadLocal.Checked)
            {
                m_initLocalUrl = txtHost.Text;
            }

            return result;
        }

        /// <summary>
        /// Kills and searches again until Poster_Find returns null, so every instance it reports is
        /// terminated one by one.
        /// </summary>
        internal void Poster_Kill()
        {
            Process proc = Poster_Find();

            while (null != proc)
            {
                proc.Kill();
                proc = Poster_Find();
            }
        }

        /// <summary>
        /// Stops any running poster, asks for a log folder and launches there. Cancelling the
        /// dialog returns "" and starts nothing, after the old instance has already been killed.
        /// </summary>
        internal string PosterLaunch()
        {
            Process myProcess = Poster_Find();
            if (null != myProcess)
            {
                Poster_Kill();
            }

            string folder = PickPath("LOG");
            if (null != folder)
            {
                txtLogPath.Text = folder;

                return Poster_Launch(folder);
            }

            return "";
        }

        internal string Poster_Launch(string folder)
        {
            // In local mode this is " --port " plus m_initLocalUrl, which is empty text if no
            // local test has stored a URL yet. In cloud mode it is empty and no port is passed.
            String port = RadLocal.Checked ? " --port " + m_initLocalUrl : "";
            m_Logger.Log(PALLogEventType.INFORMATION,$"Self-starting poster from [{folder}] using port {port}.");

            var installerPath = PortableService.GetInstallerPath();

            var myProcess = new Process();
            var process = myProcess.StartInfo;
            process.UseShellExecute = false;
            process.CreateNoWindow = true;
            process.RedirectStandardInput = true;
            process.FileName = PortableService.GetPosterExePath(installerPath);
            
            // Cloud passes the stored organisation ID. Local passes fixed flags and a fixed key
            // name.
            var argStub = RadCloud.Checked
                ? $" --org {m_Settings.Id}"
                : $" --lz78 --keys OnePosterKey";
                

            var result = "";

            // The launch depends on the organisation ID in both modes. Without one, the user is
            // told to validate or install and Regedit_Launch runs instead.
            if (_OrganizationId != Guid.Empty)
            {
                result += argStub;
                if (port != "")
                {
                    result += port;
                }

                if (folder != "")
                {
                    // With a folder of C:\Logs in cloud mode, the arguments become " --org <id>
                    // \"C:\Logs\" --startNow". The quotes keep paths with spaces as one argument.
                    result += " \"" + folder + "\"";
                    result += " --startNow";
                }

                m_Logger.Log(PALLogEventType.INFORMATION, result);

                process.Arguments = result;
                Process.Start(myProcess.StartInfo.FileName, process.Arguments);

                // Blocks the calling UI thread for seven seconds after the start, before
                // returning.
                Thread.Sleep(7000);
            }
            else
            {
                MessageBox.Show(WmxTranslations.MSG_VALIDATEORINSTALL);
                Regedit_Launch();
            }

            // Returns the folder passed in, whether or not a process was started.
            return folder;
        }

        #endregion FUNCTIONALITY

        #region EVENTS

        private void restartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Saves without a confirmation box, then kills and relaunches the poster through the
            // folder dialog.
            Settings_Save(false);
            PosterLaunch();
        }

        /// <summary>
        /// If there are edits and the user answers Yes, the snapshot is restored. If the user
        /// answers No, the edits stay in the controls but are not saved. The form closes in every
        /// case.
        /// </summary>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            if (HaveSettingsChanged())
            {
                if (MessageBox.Show(WmxTranslations.MSG_WARN_UNSAVED_CHANGESL1,
                        WmxTranslations.MSG_WARN_UNSAVED_CHANGESL2,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    Settings_RestoreLastGood();
                    StopTest();
                }
            }
            else
            {
                StopTest();
            }

            // Only a real BtnCancel click (Escape also sends it, because it is the CancelButton)
            // starts the poster, and only when a non-local server is stored.
            if (sender.Equals(BtnCancel) && m_Settings.DatabaseServer != null && !m_Settings.DatabaseServer.Equals("(local)"))
            {
                PosterLaunch();
            }
            Close();
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            StopTest();
            // Settings_Save already refreshes the snapshot on success, and the form closes whether
            // or not the save succeeded.
            if (Settings_Save(true))
            {
                Settings_SetLastGood();
            }
            Processes_Refresh();

            BtnSave.Enabled = false;
            Close();
        }

        private void BtnLogPath_Click(object sender, EventArgs e)
        {
            StopTest();
            string folder = PickPath("LOG");
            if (null != folder)
            {
                txtLogPath.Text = folder;
            }
        }

        /// <summary>
        /// Switching to local restores the host captured by the last local test. Before any local
        /// test, m_initLocalUrl is null and the host is left alone.
        /// </summary>
        private void RadLocal_CheckedChanged(object sender, EventArgs e)
        {
            StopTest();

            if (RadLocal.Checked && m_initLocalUrl != null && txtHost.Text != m_initLocalUrl)
            {
                txtHost.Text = m_initLocalUrl;
            }
        }

        private void RadCloud_CheckedChanged(object sender, EventArgs e)
        {
            // Starts from the stored server, not the text box, so unsaved host edits are not used
            // here.
            string host = m_Settings.DatabaseServer;
            // The user's choice of Cloud is kept and Local is set to the opposite. Setting Checked
            // here can raise these change events again.
            RadLocal.Checked = !RadCloud.Checked;

            if (RadCloud.Checked)
            {
                if (String.IsNullOrEmpty(host))
                {
                    host = m_URL;
                }
                else
                    if (true != host.StartsWith("http"))
                {
                    host = "https://" + host;
                }

                if (host.IndexOf("hivecloud.example") < 0)
                {
                    host = null;
                }

                if (null != host)
                {
                    txtHost.Text = host;
                }
            }

            StopTest();
        }

        /// <summary>
        /// Test the entered data to see if it is valid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTest_Click(object sender, EventArgs e)
        {
            // The stages run in order: entry validation, log folder access, starting the poster
            // with --compile plus a quiet save, then the HTTP endpoint probe. Each stage runs only
            // while ok is still true, and each stage's text replaces or extends message.
            string message = null;

            bool ok = ValidateEntries(out message);

            if (ok)
            {
                // This replaces the validation text with the logger result, so a passing logger
                // test shows the success text even when the later stages add nothing.
                ok = TestLogFolder(txtLogPath.Text);

                if (false == ok)
                    message = WmxTranslations.MSG_TEST_FAILED_LOGGER;
                else
                    message = WmxTranslations.MSG_TEST_LOGGER_SUCCEEDED;
            }

            if (ok)
            {
                var installerPath = PortableService.GetInstallerPath();
                var posterPath = PortableService.GetPosterExePath(installerPath);

                var myProcess = new Process();
                var process = myProcess.StartInfo;

                process.UseShellExecute = false;
                process.CreateNoWindow = true;
                process.FileName = posterPath;

                string result = "";

                var argStub = RadCloud.Checked
                    ? $" --org {_OrganizationId}"
                    : $" --lz78 --port {m_initLocalUrl} --keys OnePosterKey";

                // Cloud mode needs an organisation ID before the poster runs. Local mode always
                // runs it. The process is started and not waited on.
                if (_OrganizationId != Guid.Empty || !RadCloud.Checked)
                {
                    result += argStub;

                    if (txtLogPath.Text != "")
                    {
                        result += " \"" + txtLogPath.Text + "\"";
                    }

                    result += " --compile";
                    process.Arguments = result;

                    myProcess.Start();

                    // Saves without the success box. Failures still show their warning boxes and
                    // keep the snapshot unchanged.
                    Settings_Save(false);
                }
            }

            if (ok)
            {
                string _HIVESEC = "";
                _HIVESEC = RadCloud.Checked == true ?
                    GetFeatureKey() :
                    "";

                var postMode = RadCloud.Checked ? "Cloud" : "Local";
                string messageTestService;

                if (!TestService(RadCloud.Checked ? "MODE CLOUD" : "MODE LOCAL", out messageTestService))
                {
                    ok = false;

                    message += " " + WmxTranslations.MSG_TEST_POSTER_SERVICE_FAILED + Environment.NewLine +
                      messageTestService + Environment.NewLine;
                }

                if (ok)
                {
                    try
                    {
                        var dbServer = txtHost.Text;

                        if (dbServer != null && dbServer.Length > 0)
                        {
                            if (dbServer.ToLower().StartsWith("http"))
                            {
                                var http = new HttpClient();
                                var response = http.GetAsync(
                                        $"{dbServer.TrimEnd('/')}/TestEndpoint/{m_Settings.Id}/{((postMode == "Cloud" && _HIVESEC != null && _HIVESEC.Length > 0) ? _HIVESEC : "00000000-0000-0000-0000-000000000000")}")
                                    .GetAwaiter().GetResult();

                                // Only 200 and 404 are acted on. Any other status leaves ok and
                                // message as the logger stage set them.
                                if (response.StatusCode == HttpStatusCode.OK)
                                {
                                    message = WmxTranslations.MSG_TEST_HOST_SUCCEED + response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                                }
                                else if (response.StatusCode == HttpStatusCode.NotFound)
                                {
                                    ok = false;
                                    message = WmxTranslations.MSG_TEST_HOST_FAILED_404 + response.ReasonPhrase;
                                }
                            }
                            else
                            {
                                // A host without an http scheme ends in the ArgumentException
                                // handler below, which shows the message but leaves ok true.
                                throw new ArgumentException(WmxTranslations.MSG_INVALIDURL_FAILED + dbServer);
                            }
                        }
                        else
                        {
                            // An empty host also leaves ok unchanged, with only the not-found text
                            // as the result.
                            message = String.Format(WmxTranslations.MSG_TEST_HOST_FAIL_404_NOTFOUND, dbServer);
                        }
                    }

                    // Might not be available yet anyway if we're just installing HIVE now
                    catch (WebException we)
                    {
                        // Failures are logged only above the BASIC performance level, but they
                        // always mark the test as failed.
                        if (m_Settings.PerformanceLevel > HiveSettingsPlus.PerformanceLevel.BASIC)
                            m_Logger.Log(PALLogEventType.WARNING, $"Endpoint when web service not already running::{we.Message}", we);

                        ok = false;
                        message = $"{WmxTranslations.MSG_TEST_HOST_FAILED_NOTFOUND} {we.Message}";
                    }
                    catch (HttpRequestException re)
                    {
                        if (m_Settings.PerformanceLevel > HiveSettingsPlus.PerformanceLevel.BASIC)
                            m_Logger.Log(PALLogEventType.WARNING, $"Endpoint when web service not already running::{re.Message}", re);

                        ok = false;
                        message = $"{WmxTranslations.MSG_TEST_HOST_FAILED_NOTFOUND} {re.Message}";
                    }
                    catch (ArgumentException ae)
                    {
                        message = ae.Message;
                    }
                }
            }
            // The results are recorded, and the Cancel button is relabelled as Done, whether the
            // test passed or failed.
            m_TestPassed = ok;
            BtnCancel.Text = WmxTranslations.BUTTON_DONE;
            m_TestRun = true;

            // Turns literal backslash-n pairs in the collected text into real line breaks before
            // showing it.
            MessageBox.Show($"{(m_TestPassed ? WmxTranslations.TEST_PASSED : WmxTranslations.TEST_FAILED)}:\n{message.Replace("\\n","\n")}", WmxTranslations.TEST_RESULTS_TITLE, MessageBoxButtons.OK);

        }

        #endregion EVENTS

        /* Clean Up *******************************************************************************/

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container only on an explicit dispose. Then the
            // base form releases its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.gbDataService = new System.Windows.Forms.GroupBox();
            this.grpPostMode = new System.Windows.Forms.Panel();
            this.RadLocal = new System.Windows.Forms.RadioButton();
            this.RadCloud = new System.Windows.Forms.RadioButton();
            this.lblCloudService = new System.Windows.Forms.Label();
            this.lblCloudTitle = new System.Windows.Forms.Label();
            this.lblHost = new System.Windows.Forms.Label();
            this.txtHost = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblPermissionWarning = new System.Windows.Forms.Label();
            this.txtLogPath = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.BtnLogPath = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtQueuePath = new System.Windows.Forms.TextBox();
            this.lblQueue = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.chkLogWarningsPre2018 = new System.Windows.Forms.CheckBox();
            this.lblDeleteLogFilesOlderThanDays = new System.Windows.Forms.Label();
            this.lblDays = new System.Windows.Forms.Label();
            this.txtDays = new System.Windows.Forms.TextBox();
            this.grpResults = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.BtnTest = new System.Windows.Forms.Button();
            this.txtResults = new System.Windows.Forms.TextBox();
            this.BtnSave = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.posterServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gbDataService.SuspendLayout();
            this.grpPostMode.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.grpResults.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbDataService
            // 
            this.gbDataService.Controls.Add(this.grpPostMode);
            this.gbDataService.Controls.Add(this.lblHost);
            this.gbDataService.Controls.Add(this.txtHost);
            this.gbDataService.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbDataService.Location = new System.Drawing.Point(0, 24);
            this.gbDataService.Name = "gbDataService";
            this.gbDataService.Size = new System.Drawing.Size(956, 138);
            this.gbDataService.TabIndex = 0;
            this.gbDataService.TabStop = false;
            this.gbDataService.Text = "Data Service";
            // 
            // grpPostMode
            // 
            this.grpPostMode.Controls.Add(this.RadLocal);
            this.grpPostMode.Controls.Add(this.RadCloud);
            this.grpPostMode.Controls.Add(this.lblCloudService);
            this.grpPostMode.Controls.Add(this.lblCloudTitle);
            this.grpPostMode.Location = new System.Drawing.Point(10, 19);
            this.grpPostMode.Name = "grpPostMode";
            this.grpPostMode.Size = new System.Drawing.Size(936, 63);
            this.grpPostMode.TabIndex = 10;
            // 
            // RadLocal
            // 
            this.RadLocal.AutoSize = true;
            this.RadLocal.Checked = true;
            this.RadLocal.Location = new System.Drawing.Point(3, 3);
            this.RadLocal.Name = "RadLocal";
            this.RadLocal.Size = new System.Drawing.Size(151, 17);
            this.RadLocal.TabIndex = 7;
            this.RadLocal.TabStop = true;
            this.RadLocal.Text = "Local Host (Requires Admin)";
            this.RadLocal.UseVisualStyleBackColor = true;
            this.RadLocal.CheckedChanged += new System.EventHandler(this.RadLocal_CheckedChanged);
            // 
            // RadCloud
            // 
            this.RadCloud.AutoSize = true;
            this.RadCloud.Location = new System.Drawing.Point(450, 0);
            this.RadCloud.Name = "RadCloud";
            this.RadCloud.Size = new System.Drawing.Size(115, 17);
            this.RadCloud.TabIndex = 8;
            this.RadCloud.TabStop = true;
            this.RadCloud.Text = "Cloud HIVE Server";
            this.RadCloud.UseVisualStyleBackColor = true;
            this.RadCloud.CheckedChanged += new System.EventHandler(this.RadCloud_CheckedChanged);
            // 
            // lblCloudService
            // 
            this.lblCloudService.AutoSize = true;
            this.lblCloudService.Location = new System.Drawing.Point(447, 20);
            this.lblCloudService.Name = "lblCloudService";
            this.lblCloudService.Size = new System.Drawing.Size(484, 26);
            this.lblCloudService.TabIndex = 0;
            this.lblCloudService.Text = "If you have a Cloud HIVE account, enter the server URL below and select this opti" +
    "on.\r\nNOTE: Your HIVE folder and save file must also point to the Cloud Server";
            // 
            // lblCloudTitle
            // 
            this.lblCloudTitle.AutoSize = true;
            this.lblCloudTitle.Location = new System.Drawing.Point(130, 0);
            this.lblCloudTitle.Name = "lblCloudTitle";
            this.lblCloudTitle.Size = new System.Drawing.Size(314, 39);
            this.lblCloudTitle.TabIndex = 2;
            this.lblCloudTitle.Text = "Connects to Postgres database over ADO.NET Provider\r\nYou must install the PostgrE" +
    "SQL database separately.\r\nThe service will register and then run on port 5080.";
            // 
            // lblHost
            // 
            this.lblHost.AutoSize = true;
            this.lblHost.Location = new System.Drawing.Point(6, 95);
            this.lblHost.Name = "lblHost";
            this.lblHost.Size = new System.Drawing.Size(110, 13);
            this.lblHost.TabIndex = 9;
            this.lblHost.Text = "HIVE Server Address:";
            // 
            // txtHost
            // 
            this.txtHost.Location = new System.Drawing.Point(123, 88);
            this.txtHost.Name = "txtHost";
            this.txtHost.Size = new System.Drawing.Size(823, 20);
            this.txtHost.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblPermissionWarning);
            this.groupBox1.Controls.Add(this.txtLogPath);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.BtnLogPath);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtQueuePath);
            this.groupBox1.Controls.Add(this.lblQueue);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 162);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(956, 134);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "File Locations";
            // 
            // lblPermissionWarning
            // 
            this.lblPermissionWarning.AutoSize = true;
            this.lblPermissionWarning.Location = new System.Drawing.Point(120, 0);
            this.lblPermissionWarning.Name = "lblPermissionWarning";
            this.lblPermissionWarning.Size = new System.Drawing.Size(417, 13);
            this.lblPermissionWarning.TabIndex = 10;
            this.lblPermissionWarning.Text = "Warning: Can\'t set Manual/Auto Start as you may not have Admin privileges for thi" +
    "s account";
            this.lblPermissionWarning.Visible = false;
            // 
            // txtLogPath
            // 
            this.txtLogPath.Location = new System.Drawing.Point(120, 84);
            this.txtLogPath.Name = "txtLogPath";
            this.txtLogPath.ReadOnly = true;
            this.txtLogPath.Size = new System.Drawing.Size(751, 20);
            this.txtLogPath.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(77, 87);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(42, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Logging";
            // 
            // BtnLogPath
            // 
            this.BtnLogPath.Location = new System.Drawing.Point(876, 82);
            this.BtnLogPath.Name = "BtnLogPath";
            this.BtnLogPath.Size = new System.Drawing.Size(33, 24);
            this.BtnLogPath.TabIndex = 1;
            this.BtnLogPath.Text = "...";
            this.BtnLogPath.UseVisualStyleBackColor = true;
            this.BtnLogPath.Click += new System.EventHandler(this.BtnLogPath_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(68, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(52, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Read-Only";
            // 
            // txtQueuePath
            // 
            this.txtQueuePath.Location = new System.Drawing.Point(120, 37);
            this.txtQueuePath.Name = "txtQueuePath";
            this.txtQueuePath.ReadOnly = true;
            this.txtQueuePath.Size = new System.Drawing.Size(751, 20);
            this.txtQueuePath.TabIndex = 0;
            // 
            // lblQueue
            // 
            this.lblQueue.AutoSize = true;
            this.lblQueue.Location = new System.Drawing.Point(43, 40);
            this.lblQueue.Name = "lblQueue";
            this.lblQueue.Size = new System.Drawing.Size(76, 13);
            this.lblQueue.TabIndex = 4;
            this.lblQueue.Text = "Queue Folder:";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.chkLogWarningsPre2018);
            this.groupBox3.Controls.Add(this.lblDeleteLogFilesOlderThanDays);
            this.groupBox3.Controls.Add(this.lblDays);
            this.groupBox3.Controls.Add(this.txtDays);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox3.Location = new System.Drawing.Point(0, 296);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(956, 113);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Log File Management";
            // 
            // chkLogWarningsPre2018
            // 
            this.chkLogWarningsPre2018.AutoSize = true;
            this.chkLogWarningsPre2018.Location = new System.Drawing.Point(173, 49);
            this.chkLogWarningsPre2018.Name = "chkLogWarningsPre2018";
            this.chkLogWarningsPre2018.Size = new System.Drawing.Size(251, 17);
            this.chkLogWarningsPre2018.TabIndex = 3;
            this.chkLogWarningsPre2018.Text = "Write Warning Events to Log File after 1st Jan 2018";
            this.chkLogWarningsPre2018.UseVisualStyleBackColor = true;
            // 
            // lblDeleteLogFilesOlderThanDays
            // 
            this.lblDeleteLogFilesOlderThanDays.AutoSize = true;
            this.lblDeleteLogFilesOlderThanDays.Location = new System.Drawing.Point(6, 24);
            this.lblDeleteLogFilesOlderThanDays.Name = "lblDeleteLogFilesOlderThanDays";
            this.lblDeleteLogFilesOlderThanDays.Size = new System.Drawing.Size(547, 13);
            this.lblDeleteLogFilesOlderThanDays.TabIndex = 0;
            this.lblDeleteLogFilesOlderThanDays.Text = "Automatically Delete Log Files older than  days from logging folder.       Hourly l" +
    "ogs are kept for 7 days, daily logs are kept for 180 days";
            // 
            // lblDays
            // 
            this.lblDays.AutoSize = true;
            this.lblDays.Location = new System.Drawing.Point(490, 24);
            this.lblDays.Name = "lblDays";
            this.lblDays.Size = new System.Drawing.Size(0, 13);
            this.lblDays.TabIndex = 1;
            // 
            // txtDays
            // 
            this.txtDays.Location = new System.Drawing.Point(450, 21);
            this.txtDays.MaxLength = 4;
            this.txtDays.Name = "txtDays";
            this.txtDays.Size = new System.Drawing.Size(66, 20);
            this.txtDays.TabIndex = 2;
            this.txtDays.Text = "31";
            // 
            // grpResults
            // 
            this.grpResults.Controls.Add(this.tableLayoutPanel2);
            this.grpResults.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpResults.Location = new System.Drawing.Point(0, 409);
            this.grpResults.Name = "grpResults";
            this.grpResults.Size = new System.Drawing.Size(956, 126);
            this.grpResults.TabIndex = 4;
            this.grpResults.TabStop = false;
            this.grpResults.Text = "Test Results";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.BtnTest, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.txtResults, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.BtnSave, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.BtnCancel, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(950, 93);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // BtnTest
            // 
            this.BtnTest.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.BtnTest.Location = new System.Drawing.Point(81, 16);
            this.BtnTest.Name = "BtnTest";
            this.BtnTest.Size = new System.Drawing.Size(75, 30);
            this.BtnTest.TabIndex = 0;
            this.BtnTest.Text = "Test";
            this.BtnTest.UseVisualStyleBackColor = true;
            this.BtnTest.Click += new System.EventHandler(this.BtnTest_Click);
            // 
            // txtResults
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.txtResults, 2);
            this.txtResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtResults.Location = new System.Drawing.Point(478, 3);
            this.txtResults.Multiline = true;
            this.txtResults.Name = "txtResults";
            this.txtResults.ReadOnly = true;
            this.tableLayoutPanel2.SetRowSpan(this.txtResults, 2);
            this.txtResults.Size = new System.Drawing.Size(81, 20);
            this.txtResults.TabIndex = 3;
            // 
            // BtnSave
            // 
            this.BtnSave.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.BtnSave.Location = new System.Drawing.Point(552, 55);
            this.BtnSave.Name = "BtnSave";
            this.BtnSave.Size = new System.Drawing.Size(75, 30);
            this.BtnSave.TabIndex = 1;
            this.BtnSave.Text = "Save";
            this.BtnSave.UseVisualStyleBackColor = true;
            this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(3, 55);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(75, 30);
            this.BtnCancel.TabIndex = 2;
            this.BtnCancel.Text = "Cancel";
            this.BtnCancel.UseVisualStyleBackColor = true;
            this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.posterServiceToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(956, 24);
            this.menuStrip1.TabIndex = 5;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // posterServiceToolStripMenuItem
            // 
            this.posterServiceToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.posterServiceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.restartToolStripMenuItem});
            this.posterServiceToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("posterServiceToolStripMenuItem.Image")));
            this.posterServiceToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.posterServiceToolStripMenuItem.Name = "posterServiceToolStripMenuItem";
            this.posterServiceToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.posterServiceToolStripMenuItem.Size = new System.Drawing.Size(26, 20);
            // 
            // restartToolStripMenuItem
            // 
            this.restartToolStripMenuItem.Name = "restartToolStripMenuItem";
            this.restartToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.restartToolStripMenuItem.Text = "Restart";
            this.restartToolStripMenuItem.Click += new System.EventHandler(this.restartToolStripMenuItem_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(956, 553);
            this.Controls.Add(this.grpResults);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gbDataService);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.gbDataService.ResumeLayout(false);
            this.gbDataService.PerformLayout();
            this.grpPostMode.ResumeLayout(false);
            this.grpPostMode.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.grpResults.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Container for designer components, released in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gbDataService;
        /// <summary>
        /// Both radio buttons sit in this panel, so Windows Forms keeps them mutually exclusive.
        /// Each change fires both CheckedChanged handlers.
        /// </summary>
        private System.Windows.Forms.Panel grpPostMode;
        private System.Windows.Forms.RadioButton RadLocal;
        private System.Windows.Forms.RadioButton RadCloud;
        private System.Windows.Forms.Label lblCloudService;
        private System.Windows.Forms.Label lblCloudTitle;
        private System.Windows.Forms.Label lblHost;
        /// <summary>
        /// The only editable address field. Saving, the endpoint probe and TestService all read its
        /// text directly.
        /// </summary>
        private System.Windows.Forms.TextBox txtHost;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblPermissionWarning;
        /// <summary>
        /// Read-only in the designer, so the log path changes only through the folder dialog, Init
        /// or a restore.
        /// </summary>
        private System.Windows.Forms.TextBox txtLogPath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button BtnLogPath;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Also read-only, so the queue path only ever comes from the stored settings or the
        /// snapshot.
        /// </summary>
        private System.Windows.Forms.TextBox txtQueuePath;
        private System.Windows.Forms.Label lblQueue;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox chkLogWarningsPre2018;
        private System.Windows.Forms.Label lblDeleteLogFilesOlderThanDays;
        private System.Windows.Forms.Label lblDays;
        /// <summary>
        /// Limited to four characters with a designer default of "31". ValidateEntries applies the
        /// real range check.
        /// </summary>
        private System.Windows.Forms.TextBox txtDays;
        private System.Windows.Forms.GroupBox grpResults;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button BtnTest;
        private System.Windows.Forms.TextBox txtResults;
        private System.Windows.Forms.Button BtnSave;
        /// <summary>
        /// Set as the form's CancelButton, so Escape runs BtnCancel_Click with this button as
        /// sender.
        /// </summary>
        private System.Windows.Forms.Button BtnCancel;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem posterServiceToolStripMenuItem;
        /// <summary>
        /// Its click saves quietly and then relaunches the poster.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem restartToolStripMenuItem;
    }
}
