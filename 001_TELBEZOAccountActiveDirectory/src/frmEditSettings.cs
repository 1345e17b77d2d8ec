/*
 * Shows an ActiveDirectorySyncSettings object in a modal settings dialog and writes the user's
 * edits back into that same object. The constructor copies each setting into its control, and
 * okButton_Click validates the input and then assigns every control's value back to the object's
 * properties. The caller therefore sees accepted changes through its own reference, and
 * DialogResult tells it whether OK was accepted. The IADSynchronizerClient is used only to test
 * the unattended TELBEZO login, both from the Test login button and as a check before OK is
 * accepted. The log detail combo maps by position: item 0 "Low" and item 1 "High" are cast to and
 * from the integer values of LogDetailLevel.
 */
using System;
using System.Windows.Forms;

namespace TELBEZO.Account.ActiveDirectory
{
    public partial class frmEditSettings : Form
    {
        /// <summary>
        /// Read only in the constructor and written only in okButton_Click, so Cancel leaves the
        /// caller's object exactly as it was passed in.
        /// </summary>
        private ActiveDirectorySyncSettings m_ADSynchSettings;
        /// <summary>
        /// Needed only for TestTELBEZOAccountsLogin; the form never stores the user key that the
        /// call returns.
        /// </summary>
        private IADSynchronizerClient m_ADSynchClient;

        public frmEditSettings(ActiveDirectorySyncSettings ADSynchSettings, IADSynchronizerClient ADSynchClient)
        {
            // Runs before the null checks, so the controls exist by the time the values below are
            // copied into them.
            InitializeComponent();

            if (ADSynchSettings == null)  { throw new ArgumentNullException("ADSynchSettings"); }
            if (ADSynchClient == null) { throw new ArgumentNullException("ADSynchClient"); }

            // Cancel is the default, so closing through the title bar or any path other than a
            // successful OK reports Cancel to the caller.
            DialogResult = DialogResult.Cancel;
            m_ADSynchSettings = ADSynchSettings;
            m_ADSynchClient = ADSynchClient;

            // UI - AUTO SYNCH ON STARTUP
            cbxAutomaticResynchOnStartup.Checked = m_ADSynchSettings.UIAutomaticResynchOnStartup;

            // ADD USERS DISABLED IN ACTIVE DIRECTORY
            cbxAddUsersDisabledInActiveDirectory.Checked = m_ADSynchSettings.AddUsersDisabledInActiveDirectory;

            // AUTO LINK TELBEZO ACCOUNTS TO UNLINKED AD USERS
            cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers.Checked = m_ADSynchSettings.AutoLinkTELBEZOAccountsToUnlinkedADUsers;

            // AUTO DISABLE TELBEZO USER WHEN AD USER IS DISABLED
            cbxAutoDisableTELBEZOUserWhenADUserIsDisabled.Checked = m_ADSynchSettings.AutoDisableTELBEZOUserWhenADUserIsDisabled;

            // AUTO DISABLE TELBEZO USER WHEN AD USER IS DELETED
            cbxAutoDisableTELBEZOUserWhenADUserIsDeleted.Checked = m_ADSynchSettings.AutoDisableTELBEZOUserWhenADUserIsDeleted;

            // UI - SHOW SYNCHRONIZATION LOG
            cbxUIShowProcessingLogs.Checked = m_ADSynchSettings.UIShowProcessingLogs;

            // UI - SHOW LEGEND
            cbxUIShowLegendOnStartup.Checked = m_ADSynchSettings.UIShowLegendOnStartup;

            // SHOW PROGRESS DIALOGS
            cbxShowProgressDialogs.Checked = m_ADSynchSettings.ShowProgressDialogs;

            // SEARCH AD USING STRICT CHECKING
            cbxSearchADUsingStrictChecking.Checked = m_ADSynchSettings.SearchADUsingStrictChecking;

            // SEARCH ALL DOMAINS IN FOREST / SEARCH CURRENT DOMAIN
            if (m_ADSynchSettings.SearchAllDomainsInCurrentForest)
            {
                // Both radio buttons sit in pnlSearchScope, so checking one clears the other; the
                // designer starts with "all domains" checked.
                rboSearchAllDomainsInForest.Checked = true;
            }
            else
            {
                rboSearchCurrentDomainOnly.Checked = true;
            }

            // DETAIL LEVEL
            cbxDetailLevel.SelectedIndex = (int)ADSynchSettings.LogDetailLevel;

            // UNATTENDED RESYNC
            cbxUnattendedResync.Checked = m_ADSynchSettings.AllowUnattendedResync;

            // UNATTENDED LOGIN
            txtUnattendedLoginUserEmailAddress.Text = m_ADSynchSettings.UnattendedLoginUserEmailAddress;
            // The settings keep the password in encrypted form; it is decrypted here to fill the
            // masked textbox and encrypted again through SetUnattendedLoginPassword when OK is
            // accepted.
            txtUnattendedLoginUserPassword.Text = m_ADSynchSettings.GetUnattendedLoginUserDecryptedPassword();

            // LOG FILES GENERATEION
            cbxGenerateLogFiles.Checked = m_ADSynchSettings.SaveLogFiles;
            cbxAutoDeleteLogFiles.Checked = m_ADSynchSettings.AutoDeleteLogFiles;
            // The integer is shown as text and parsed back in okButton_Click; the designer's "30"
            // is overwritten here.
            txtDeleteLogFilesOlderThan.Text = m_ADSynchSettings.DeleteLogFilesOlderThanDays.ToString();
            txtLogFilesFolder.Text = m_ADSynchSettings.LogFilesFolder;

            // DEBUG
            cbxGenerateADSynchRealTimeDebugLog.Checked = m_ADSynchSettings.GenerateADSynchRealTimeDebugLog;
        }

        // EVENTS - OTHER

        private void okButton_Click(object sender, EventArgs e)
        {
            // Any unexpected exception is reported by Common.ShowErrorMessage and the form stays
            // open, but properties assigned before the exception keep their new values.
            try
            {
                // initial UI checking
                if (cbxUnattendedResync.Checked)
                {
                    // check that unattended user was specified
                    if (String.IsNullOrWhiteSpace(txtUnattendedLoginUserEmailAddress.Text))
                    {
                        // Each validation failure returns before any setting is written, so the
                        // dialog stays open and the object is unchanged.
                        MessageBox.Show(this, "Please enter an e-mail address for the TELBEZO user.\n\nThis user will be automatically used to login into TELBEZO when running an unattended resynchronization.", "TELBEZO Active Directory Synchronizer - Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // check that the e-mail address is valid
                    if (! Common.CommonFunctions().IsEmailAddressOfValidFormat(txtUnattendedLoginUserEmailAddress.Text))
                    {
                        MessageBox.Show(this, "Please enter a valid e-mail address for the TELBEZO user.\n\nThis user will be automatically used to login into TELBEZO when running an unattended resynchronization.", "TELBEZO Active Directory Synchronizer - Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // check that unattended password was specified
                    if (String.IsNullOrWhiteSpace(txtUnattendedLoginUserPassword.Text))
                    {
                        MessageBox.Show(this, "Please enter the password for the TELBEZO user.\n\nThis user will be automatically used to login into TELBEZO when running an unattended resynchronization.", "TELBEZO Active Directory Synchronizer - Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // The inner try turns an exception from the login test into the same "could
                    // not find user" warning, with the exception message as the technical detail,
                    // instead of the generic error handler.
                    try
                    {
                        // show waitcursor
                        Cursor.Current = Cursors.WaitCursor;
                        // Cursor.Current switches the cursor to the wait cursor while the login
                        // test call is running.
                        Cursor.Show();

                        string strErrorMessage;
                        Guid guidUserKey;
                        // A live login with the typed credentials; OK is only accepted when this
                        // returns true, so a wrong password or an unreachable service blocks
                        // saving while unattended resync is checked.
                        if (!m_ADSynchClient.TestTELBEZOAccountsLogin(txtUnattendedLoginUserEmailAddress.Text, txtUnattendedLoginUserPassword.Text, out guidUserKey, out strErrorMessage))
                        {
                            string strMessageToShow;

                            // The technical detail is added only when the client returned a
                            // non-blank message; an empty or whitespace message gives the shorter
                            // text.
                            if (!string.IsNullOrWhiteSpace(strErrorMessage))
                            {
                                strMessageToShow = string.Format("Based on the information you entered, we could not find an existing TELBEZO user.\n\nIf you wish to enable unattended login, please verify the information you entered.\n\nExtra technical information:\n{0}", strErrorMessage);
                            }
                            else
                            {
                                strMessageToShow = "Based on the information you entered, we could not find an existing TELBEZO user.\n\nIf you wish to enable unattended login, please verify the information you entered.";
                            }

                            // show normal cursor
                            Cursor.Current = Cursors.Default;
                            // The cursor is reset before the message box so the wait cursor is not
                            // shown while the user reads it; the finally block resets it again on
                            // every path.
                            Cursor.Show();

                            MessageBox.Show(this, strMessageToShow, "TELBEZO Active Directory Synchronizer - Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strMessageToShow = string.Format("Based on the information you entered, we could not find an existing TELBEZO user.\n\nIf you wish to enable unattended login, please verify the information you entered.\n\nExtra technical information:\n{0}", ex.Message);

                        // show normal cursor
                        Cursor.Current = Cursors.Default;
                        Cursor.Show();

                        MessageBox.Show(this, strMessageToShow, "TELBEZO Active Directory Synchronizer - Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    finally
                    {
                        // show normal cursor
                        Cursor.Current = Cursors.Default;
                        // On the success path this is the only place the cursor goes back to
                        // normal.
                        Cursor.Show();
                    }

                    // detail log files folder
                    if (cbxGenerateLogFiles.Checked)
                    {
                        int intFileAgeInDays;
                        // Any integer text passes, including "0" or "-5"; only non-numeric or
                        // empty text such as "abc" stops the save.
                        if (!int.TryParse(txtDeleteLogFilesOlderThan.Text, out intFileAgeInDays))
                        {
                            MessageBox.Show(this, "The number of days for the 'Automatically delete \r\nlog files older than' was not specified", "TELBEZO Active Directory Synchronizer - Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        // check folder will be accessible after the resynchrnization has occurred
                        // if not show a warning and let the user decide if to allow it
                        if (! System.IO.Directory.Exists(txtLogFilesFolder.Text))
                        {
                            DialogResult dialogResult = MessageBox.Show(this, "Please note that the Log File Folder does not exist. It \r\nwill be created at the time of the next resynchronization\r\nand only if there is data that needs to be saved.\r\n\r\nDo you wish to proceed anyway?", "TELBEZO Active Directory Sychnronizer - Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                            // Answering Yes falls through and the path is saved even though the
                            // folder does not exist yet.
                            if (dialogResult == DialogResult.No)
                            {
                                return;
                            }
                        }
                    }
                }

                // UI - AUTO SYNCH ON STARTUP
                m_ADSynchSettings.UIAutomaticResynchOnStartup = cbxAutomaticResynchOnStartup.Checked;

                // ADD USERS DISABLED IN ACTIVE DIRECTORY
                m_ADSynchSettings.AddUsersDisabledInActiveDirectory = cbxAddUsersDisabledInActiveDirectory.Checked;

                // AUTO LINK TELBEZO ACCOUNTS TO UNLINKED AD USERS
                m_ADSynchSettings.AutoLinkTELBEZOAccountsToUnlinkedADUsers = cbxAutoLinkTELBEZOAccountsToUnlinkedADUsers.Checked;

                // AUTO DISABLE TELBEZO USER WHEN AD USER IS DISABLED
                m_ADSynchSettings.AutoDisableTELBEZOUserWhenADUserIsDisabled = cbxAutoDisableTELBEZOUserWhenADUserIsDisabled.Checked;

                // AUTO DISABLE TELBEZO USER WHEN AD USER IS DELETED
                m_ADSynchSettings.AutoDisableTELBEZOUserWhenADUserIsDeleted = cbxAutoDisableTELBEZOUserWhenADUserIsDeleted.Checked;

                // UI - SHOW SYNCHRONIZATION LOG
                m_ADSynchSettings.UIShowProcessingLogs = cbxUIShowProcessingLogs.Checked;

                // UI - SHOW LEGEND
                m_ADSynchSettings.UIShowLegendOnStartup = cbxUIShowLegendOnStartup.Checked;

                // SHOW PROGRESS DIALOGS
                m_ADSynchSettings.ShowProgressDialogs = cbxShowProgressDialogs.Checked;

                // UNATTENDED RESYNC SETTINGS
                m_ADSynchSettings.AllowUnattendedResync = cbxUnattendedResync.Checked;

                // DETAIL LEVEL
                m_ADSynchSettings.LogDetailLevel = (LogDetailLevel)cbxDetailLevel.SelectedIndex;

                // UNATTENDED LOGIN
                m_ADSynchSettings.UnattendedLoginUserEmailAddress = txtUnattendedLoginUserEmailAddress.Text;
                // The plain text from the box is passed to the settings object, which handles the
                // encryption.
                m_ADSynchSettings.SetUnattendedLoginPassword(txtUnattendedLoginUserPassword.Text);

                // LOG FILES GENERATEION
                m_ADSynchSettings.SaveLogFiles = cbxGenerateLogFiles.Checked;
                m_ADSynchSettings.AutoDeleteLogFiles = cbxAutoDeleteLogFiles.Checked;

                // AD SEACHING SETTINGS
                m_ADSynchSettings.SearchADUsingStrictChecking = cbxSearchADUsingStrictChecking.Checked;
                // Only two radio buttons exist, so an unchecked "all domains" means "current
                // domain only".
                if (rboSearchAllDomainsInForest.Checked)
                {
                    m_ADSynchSettings.SearchAllDomainsInCurrentForest = true;
                }
                else
                {
                    m_ADSynchSettings.SearchAllDomainsInCurrentForest = false;
                }

                // DEBUG
                m_ADSynchSettings.GenerateADSynchRealTimeDebugLog = cbxGenerateADSynchRealTimeDebugLog.Checked;

                int intDeleteLogFilesOlderThanDays;
                // Parsed again because this line also runs when unattended resync is off and the
                // earlier parse was skipped; if parsing fails, the previous value is kept without
                // a warning, e.g. "abc" leaves 30 in place.
                if (int.TryParse(txtDeleteLogFilesOlderThan.Text, out intDeleteLogFilesOlderThanDays))
                {
                    m_ADSynchSettings.DeleteLogFilesOlderThanDays = intDeleteLogFilesOlderThanDays;
                }
                // Saved as typed, even when empty or not existing, unless the unattended checks
                // above rejected it.
                m_ADSynchSettings.LogFilesFolder = txtLogFilesFolder.Text;

                // show return success
                DialogResult = DialogResult.OK;
                // Reached only after every property has been assigned, so OK tells the caller that
                // the whole object is updated.
                Close();
            }
            catch (Exception ex)
            {
                Common.ShowErrorMessage(ex, "An unexpected error occurred when applying the settings.", this);
            }
        }

        /// <summary>
        /// Writes nothing to the settings, so any edits in the controls are discarded.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            try
            {
                // show return cancel
                DialogResult = DialogResult.Cancel;
                Close();       
            }
            catch (Exception ex)
            {
                Common.ShowErrorMessage(ex, "An unexpected error occurred when applying the settings.", this);
            }
        }

        // EVENTS - UNATTENDED RESYNC 

        private void cbxUnattendedResync_CheckedChanged(object sender, EventArgs e)
        {
            // The panel starts disabled in the designer; when the constructor sets Checked to
            // true, this event fires and enables it.
            try
            {
                // apply enable state based on what is selected
                pnlUnattendedTELBEZOUser.Enabled = cbxUnattendedResync.Checked;
            }
            catch (Exception ex)
            {
                Common.ShowErrorMessage(ex, "An unexpected error occurred when applying the settings.", this);
            }
        }

        /// <summary>
        /// Tests the typed credentials without saving them; nothing in the settings changes, and
        /// the returned user key is discarded.
        /// </summary>
        private void btnTestLogin_Click(object sender, EventArgs e)
        {
            try
            {
                string _strErrorMessage = string.Empty;
                Guid _guidUserKey;

                // Unlike okButton_Click, no wait cursor is shown, and an exception goes to the
                // generic error handler instead of a login warning.
                if (m_ADSynchClient.TestTELBEZOAccountsLogin(txtUnattendedLoginUserEmailAddress.Text, txtUnattendedLoginUserPassword.Text, out _guidUserKey, out _strErrorMessage))
                {
                    MessageBox.Show(this, "We managed to login into TELBEZO using the settings you provided.", "TELBEZO Active Directory Synchronization - Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else
                {
                    string _strMessageToShow;

                    // As in okButton_Click, the client's message is added only when it is
                    // non-blank.
                    if (string.IsNullOrWhiteSpace(_strErrorMessage))
                    {
                        _strMessageToShow = "We could not login into TELBEZO using the settings you provided.";
                    }
                    else
                    {
                        _strMessageToShow = string.Format("We could not login into TELBEZO using the settings you provided. The extra information we got was:\n\n{0}", _strErrorMessage);
                    }
                    MessageBox.Show(this, _strMessageToShow, "TELBEZO Active Directory Synchronization - Login failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.ShowErrorMessage(ex, "An unexpected error occurred when trying to complete the login into TELBEZO.", this);
            }
        }

        // EVENTS - SYNCHRONIZATION SETTINGS

        private void cbxShowProgressDialogs_CheckedChanged(object sender, EventArgs e)
        {
            // DO NOTHING - ONLY USED DURING SYNCHRONIZATION
        }

        // EVENTS - LOG FILES GENERATION

        private void btnLogFilesFolderBrowse_Click(object sender, EventArgs e)
        {
            // Only opens an existing folder; it never creates one, and the browse dialog field is
            // not used here.
            try
            {
                // check if the folder exists already
                // if it does show it
                if (System.IO.Directory.Exists(txtLogFilesFolder.Text))
                {
                    // Process.Start is given the directory path so the folder opens in a window.
                    System.Diagnostics.Process.Start(txtLogFilesFolder.Text);
                }
                else
                {
                    // Also shown for an empty text box, because Directory.Exists returns false for
                    // an empty path.
                    string strMessage = string.Format("The folder '{0}' could not be found. Please make sure it exists before continuing.", txtLogFilesFolder.Text);

                    MessageBox.Show(this, strMessage, "TELBEZO Active Directory Synchronization - Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.ShowErrorMessage(ex, "An unexpected error occurred when trying to show the folder with the log files.", this);
            }
        }
    }
}
