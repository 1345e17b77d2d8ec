/*
 * A Windows Forms user control that holds a set of Active Directory groups and linked users in an
 * ADGroupsAndUsersDS and lets the user add, remove, unlink and refresh them. Initialize must run
 * first. It stores the data set, the settings and the client, takes a baseline copy and binds the
 * two list views. Every later action follows one pattern. It edits the current data set through
 * ActiveDirectorySyncBLL, collects events in an EventLoggingDS, sends a notification, may show a
 * report, and then calls RebindToUpdatedData to repaint the lists. ChangesHaveBeenMade compares
 * the current data set with the baseline, and the isInitialized flag guards most entry points.
 */
using TELBEZO.Account.ActiveDirectory.Properties;
using TELBEZO.Util.ActiveDirectoryTools;
using TELBEZO.Util.CommonDialogs;
using TELBEZO.Util.EmailTools;
using TELBEZO.Util.EncryptionTools;
using TELBEZO.Util.LoggingTools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Strings = TELBEZO.Account.ActiveDirectory.EncodedStrings;
using RuntimeSupport = TELBEZO.Account.ActiveDirectory.ProtectionRuntime;
namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// Two list views show the current data set. Each ListViewItem keeps its data row in Tag, and
    /// the handlers use that to get back from the UI to the data.
    /// </summary>
    public class ctlADSynchronizer : UserControl
    {
        #region Instance Variables
        /// <summary>
        /// Stays false until Initialize has stored its inputs. While it is false, the public
        /// methods and the add handlers show the not-initialized message instead of touching fields
        /// that are still null.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// The working data set behind both lists. The sync business object changes it in place.
        /// RebindToUpdatedData can replace the reference and always calls AcceptChanges on it.
        /// </summary>
        private ADGroupsAndUsersDS currentADGroupsAndUsersDS;
        /// <summary>
        /// An independent copy made by DataSet.Copy, so edits to the current set never reach it. It
        /// is refreshed only when RebindToUpdatedData is called with makeThisDataTheNewBaseline set
        /// to true.
        /// </summary>
        private ADGroupsAndUsersDS baselineADGroupsAndUsersDS;
        /// <summary>
        /// Built in Initialize from the sync connection string and the active settings, so it is
        /// null until then. Every method that uses it depends on the isInitialized guard or on
        /// being reached only after Initialize.
        /// </summary>
        private ActiveDirectorySyncBLL activeDirectorySyncBLL;
        private ActiveDirectorySyncSettings activeDirectorySyncSettings;
        /// <summary>
        /// Created in the constructor rather than in Initialize, so the browse, search and
        /// group-lookup dialogs share this one instance.
        /// </summary>
        private ActiveDirectoryFunctions activeDirectoryFunctions;
        private ListViewColumnSorter selectedGroupsColumnSorter;
        private ListViewColumnSorter usersLinkedToADColumnSorter;
        /// <summary>
        /// Receives the publish call. Initialize rejects null here, so it is set whenever
        /// isInitialized is true.
        /// </summary>
        private IADSynchronizerClient adSynchronizerClient;
        /// <summary>
        /// Passed to the client on publish. Demo delete also uses it to leave this user's row
        /// unmarked.
        /// </summary>
        private Guid currentTELBEZOUserID;
        #endregion

        #region Designer Variables
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.Button btnAddADGroup;
        private System.Windows.Forms.Label lblGroups;
        private System.Windows.Forms.Label lblUsers;
        public System.Windows.Forms.ListView lvSelectedGroups;
        private System.Windows.Forms.ColumnHeader chGroupName;
        public System.Windows.Forms.Button btnAddADUser;
        public System.Windows.Forms.ListView lvUsersLinkedToAD;
        private System.Windows.Forms.ColumnHeader chUserName;
        public System.Windows.Forms.SplitContainer scMain;
        private System.Windows.Forms.CheckBox chkShowLegend;
        private System.Windows.Forms.Panel pnlLegend;
        private System.Windows.Forms.Label lblLegendDescription;
        private System.Windows.Forms.Label lblLegendDeletedManually;
        private System.Windows.Forms.Label lblLegendDeletedFromAD;
        private System.Windows.Forms.Label lblLegendDisabledInAD;
        private System.Windows.Forms.Label lblLegendModified;
        private System.Windows.Forms.Label lblLegendAdded;
        private System.Windows.Forms.Label lblLegendUnchanged;
        private System.Windows.Forms.ContextMenuStrip cmsGroups;
        private System.Windows.Forms.ToolStripMenuItem removeGroupToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip cmsUsers;
        private System.Windows.Forms.ContextMenuStrip cmsTestNotification;
        private System.Windows.Forms.ColumnHeader chEmailAddress;
        private System.Windows.Forms.ToolStripMenuItem unlinkUserToolStripMenuItem;
        /// <summary>
        /// The designer hides this button and sets it to disabled. UpdateControlStates still
        /// toggles its Enabled state along with the unlink menu item.
        /// </summary>
        private System.Windows.Forms.Button btnUnlinkUser;
        private System.Windows.Forms.Button btnRemoveGroup;
        private System.Windows.Forms.ToolStripMenuItem addGroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addUserToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendTestNotificationToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ContextMenuStrip cmsDemoMode;
        private System.Windows.Forms.ToolStripMenuItem demoDeleteToolStripMenuItem;
        /// <summary>
        /// Internal rather than private, so code in the same assembly can show or check the demo
        /// box. This control itself only ever hides or clears it.
        /// </summary>
        internal System.Windows.Forms.CheckBox chkDemoMode;
        private System.Windows.Forms.Button btnRemoveUser;
        #endregion

        #region Constructors
        /// <summary>
        /// Builds the controls and the AD helper but leaves the control uninitialized. A caller
        /// must still call Initialize before any data operation works.
        /// </summary>
        public ctlADSynchronizer()
        {
            RuntimeSupport.Loader.Initialize();
            InitializeComponent();

            isInitialized = false;
            // The box starts unchecked, so setting Checked to false below raises no CheckedChanged
            // event. This menu therefore stays attached until the box is toggled.
            chkDemoMode.ContextMenuStrip = cmsDemoMode;
            activeDirectoryFunctions = new ActiveDirectoryFunctions(Properties.Settings.Default.TELBEZOConnectionString);
            chkDemoMode.Visible = false;
            chkDemoMode.Checked = false;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Getter creates default settings the first time it is read while the field is null.
        /// Assigning null is accepted, and the next read then creates a fresh default object.
        /// </summary>
        public ActiveDirectorySyncSettings ActiveDirectorySyncSettings
        {
            get
            {
                if (activeDirectorySyncSettings == null)
                {
                    activeDirectorySyncSettings = new ActiveDirectorySyncSettings();
                }

                return activeDirectorySyncSettings;
            }
            set
            {
                activeDirectorySyncSettings = value;
            }
        }

        /// <summary>
        /// Reads and writes the same field that Initialize sets. Changing it later changes which
        /// user ID publish sends and which user row demo delete skips.
        /// </summary>
        public Guid TELBEZOUserID
        {
            get { return currentTELBEZOUserID; }
            set { currentTELBEZOUserID = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Order matters. Inputs are validated, settings default when null, and the BLL is built
        /// from those settings. The data set is committed and copied, and isInitialized is set
        /// before the first rebind, because RebindToUpdatedData returns early while the flag is
        /// false. A null data set or a null client throws ArgumentNullException before any field is
        /// assigned.
        /// </summary>
        public void Initialize(string authorizationKey, ADGroupsAndUsersDS adGroupsAndUsersDS, ActiveDirectorySyncSettings settings, IADSynchronizerClient ADGroupSynchronizerClient, Guid telbezoUserID, bool hideDemoMode)
        {
            Common.ValidateAuthorizationKey(authorizationKey);

            if (adGroupsAndUsersDS == null)
            {
                throw new ArgumentNullException(Strings.Decoder.Get(638));
            }

            if(ADGroupSynchronizerClient == null)
            {
                throw new ArgumentNullException(Strings.Decoder.Get(37736));
            }

            if (settings == null)
            {
                activeDirectorySyncSettings = new ActiveDirectorySyncSettings();
            }
            else
            {
                activeDirectorySyncSettings = settings;
            }

            // hideDemoMode can only hide the box. Passing false leaves whatever visibility the box
            // already had.
            if (hideDemoMode)
            {
                chkDemoMode.Visible = false;
            }

            activeDirectorySyncBLL = new ActiveDirectorySyncBLL(Common.GetSyncConnectionString(), activeDirectorySyncSettings);
            currentTELBEZOUserID = telbezoUserID;

            // Commits pending row states in the caller's data set first. The current and baseline
            // sets then start with identical, unchanged rows, so ChangesHaveBeenMade begins as
            // false.
            adGroupsAndUsersDS.AcceptChanges();
            currentADGroupsAndUsersDS = adGroupsAndUsersDS;
            // This baseline is short-lived. The rebind below passes true and replaces it with a
            // copy taken after demo filtering and AcceptChanges.
            baselineADGroupsAndUsersDS = (ADGroupsAndUsersDS)adGroupsAndUsersDS.Copy();
            adSynchronizerClient = ADGroupSynchronizerClient;

            isInitialized = true;

            selectedGroupsColumnSorter = new ListViewColumnSorter();
            lvSelectedGroups.ListViewItemSorter = selectedGroupsColumnSorter;
            // A width of -2 is the WinForms value that sizes the last column to fill the rest of
            // the list's width.
            lvSelectedGroups.Columns[lvSelectedGroups.Columns.Count - 1].Width = -2;
            // Starts both lists on column 0 ascending. The ColumnClick handlers toggle from this
            // state, so the first click on column 0 switches to descending.
            selectedGroupsColumnSorter.SetSortColumn(0);
            selectedGroupsColumnSorter.SetOrder(SortOrder.Ascending);

            usersLinkedToADColumnSorter = new ListViewColumnSorter();
            lvUsersLinkedToAD.ListViewItemSorter = usersLinkedToADColumnSorter;
            lvUsersLinkedToAD.Columns[lvUsersLinkedToAD.Columns.Count - 1].Width = -2;
            usersLinkedToADColumnSorter.SetSortColumn(0);
            usersLinkedToADColumnSorter.SetOrder(SortOrder.Ascending);


            // Clears the two placeholder rows the designer added, fills the lists from the data
            // and makes the result the new baseline.
            RebindToUpdatedData(currentADGroupsAndUsersDS, true);
            // Setting Checked raises CheckedChanged only when the value actually changes.
            chkShowLegend.Checked = activeDirectorySyncSettings.UIShowLegendOnStartup;
            
        }

        /// <summary>
        /// Runs one sync pass and returns the collected event log. If the control is not
        /// initialized, or it holds no groups and no users, the method logs the reason and returns
        /// early. An exception from the sync is logged only to the real-time logger and then
        /// rethrown, which skips the notification, the rebind and all dialogs.
        /// isApplicationStartingUpNow suppresses the empty-data message box and the notification,
        /// but not the result dialogs at the end.
        /// </summary>
        public EventLoggingDS UpdateFromActiveDirectory(bool isApplicationStartingUpNow)
        {
            string applicationNameForEventLogger = Strings.Decoder.Get(566);
            string debugInformation = string.Empty;
            EventLoggingDSFunctions eventLoggingDSFunctions = new EventLoggingDSFunctions(Common.GetEventLoggingConnectionString(), true, false, false);
            EventLoggingDSFunctions eventLoggingDSFunctionsForRealTimeLogging = null;
            // The real-time debug logger exists only when the setting asks for it. Otherwise it
            // stays null and is passed as null to every LogEvent and sync call below.
            if (activeDirectorySyncSettings.GenerateADSynchRealTimeDebugLog)
            {
                eventLoggingDSFunctionsForRealTimeLogging = Common.CreateRealTimeDebugLogger(Strings.Decoder.Get(13118));
            }

            // Not initialized: the same error goes to both loggers, and the log is returned
            // without touching the data.
            if (!isInitialized)
            {
                ShowNotInitializedMessage();
                debugInformation = Strings.Decoder.Get(37790);

                Common.LogEvent(SeverityLevel.Error, debugInformation, applicationNameForEventLogger, eventLoggingDSFunctions);
                Common.LogEvent(SeverityLevel.Error, debugInformation, applicationNameForEventLogger, eventLoggingDSFunctionsForRealTimeLogging);

                return eventLoggingDSFunctions.EventLoggingDS;
            }
            
            // With no groups and no users there is nothing to query, so the method returns a log
            // holding a single warning.
            if (currentADGroupsAndUsersDS.CTCADGroup.Rows.Count == 0 && currentADGroupsAndUsersDS.TELBEZOUser.Rows.Count == 0)
            {
                debugInformation = Strings.Decoder.Get(37876);
                if (!isApplicationStartingUpNow)
                {
                    MessageBox.Show(this, debugInformation, Strings.Decoder.Get(38032), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                Common.LogEvent(SeverityLevel.Warning, debugInformation, applicationNameForEventLogger, eventLoggingDSFunctions);
                Common.LogEvent(SeverityLevel.Warning, debugInformation, applicationNameForEventLogger, eventLoggingDSFunctionsForRealTimeLogging);
                return eventLoggingDSFunctions.EventLoggingDS;
            }
            
            bool foundChanges;
            bool showProcessingLogs;
            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                Cursor.Show();

                // The BLL updates currentADGroupsAndUsersDS in place. It reports through
                // showProcessingLogs whether the log is worth showing, which drives the dialog
                // choice below.
                activeDirectorySyncBLL.UpdateFromActiveDirectory(currentADGroupsAndUsersDS, eventLoggingDSFunctions, out foundChanges, out showProcessingLogs, false, true, Parent, null, eventLoggingDSFunctionsForRealTimeLogging);                
            }
            catch (Exception e)
            {
                Common.LogEvent(SeverityLevel.Error, e.Message, applicationNameForEventLogger, eventLoggingDSFunctionsForRealTimeLogging);

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Cursor.Show();
                throw;
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                Cursor.Show();
            }

            if (!isApplicationStartingUpNow)
            {
                Common.SendEventLogNotification(activeDirectorySyncSettings, eventLoggingDSFunctions.EventLoggingDS, Strings.Decoder.Get(38068));
            }

            // No new baseline is taken here, so differences pulled from AD count as unsaved
            // changes for ChangesHaveBeenMade.
            RebindToUpdatedData(currentADGroupsAndUsersDS, false);

            // Dialog choice. Any error always opens the report. With no errors and
            // UIShowProcessingLogs on, the report opens if showProcessingLogs is true; otherwise
            // an info box appears, but only when there is a group or an AD-linked user. With the
            // setting off, only the info box can appear, and only when showProcessingLogs is
            // false. For example, setting off with showProcessingLogs true shows nothing.
            if (eventLoggingDSFunctions.EventLoggingDS.GetEventCount(SeverityLevel.Error) > 0)
            {
                frmEventLoggingDSReport frmEventLoggingDSReport = new frmEventLoggingDSReport(Common.GetEventLoggingConnectionString(), eventLoggingDSFunctions.EventLoggingDS, Strings.Decoder.Get(38126), true);
                frmEventLoggingDSReport.ShowDialog(this);                
            }
            else if (activeDirectorySyncSettings.UIShowProcessingLogs)
            {
                if (showProcessingLogs)
                {
                    frmEventLoggingDSReport frmEventLoggingDSReport = new frmEventLoggingDSReport(Common.GetEventLoggingConnectionString(), eventLoggingDSFunctions.EventLoggingDS, Strings.Decoder.Get(38126), true);
                    frmEventLoggingDSReport.ShowDialog(this);
                }
                else if (currentADGroupsAndUsersDS.CTCADGroup.Count > 0 || currentADGroupsAndUsersDS.TELBEZOUser.GetADLinkedUserCount() > 0)
                {
                    MessageBox.Show(this, Strings.Decoder.Get(38168), Strings.Decoder.Get(38276), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                if (!showProcessingLogs)
                {
                    if (currentADGroupsAndUsersDS.CTCADGroup.Count > 0 || currentADGroupsAndUsersDS.TELBEZOUser.GetADLinkedUserCount() > 0)
                    {
                        MessageBox.Show(this, Strings.Decoder.Get(38168), Strings.Decoder.Get(38276), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }                
            }

            return eventLoggingDSFunctions.EventLoggingDS;
        }

        /// <summary>
        /// Sends the current data set and the user ID to the client. The result is always a log: a
        /// failed publish becomes a fresh log holding one error. Notification and report then run
        /// either way. The outer catch turns anything else into an exception dialog. This method
        /// neither rebinds nor resets the baseline.
        /// </summary>
        public void PublishChangesToTELBEZOAccounts()
        {
            try
            {
                if(!isInitialized)
                {
                    ShowNotInitializedMessage();
                    return;
                }

                string applicationNameForEventLogger = Strings.Decoder.Get(38318);
                EventLoggingDS eventLoggingDS;
                try
                {
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    Cursor.Show();

                    eventLoggingDS = adSynchronizerClient.PublishChangesToTELBEZOAccounts(currentADGroupsAndUsersDS, currentTELBEZOUserID);
                }
                catch(Exception e)
                {
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                    Cursor.Show();

                    EventLoggingDSFunctions eventLoggingDSFunctions = new EventLoggingDSFunctions(Common.GetEventLoggingConnectionString(), true, false, false);
                    // Wraps the exception message in a formatted text, so the resulting log keeps
                    // the failure reason for the report and the notification.
                    string debugInformation = string.Format(Strings.Decoder.Get(38376), e.Message);
                    
                    Common.LogEvent(SeverityLevel.Error, debugInformation, applicationNameForEventLogger, eventLoggingDSFunctions);

                    // Ensures eventLoggingDS is assigned on the failure path before the shared
                    // notification code after the try block uses it.
                    eventLoggingDS = eventLoggingDSFunctions.EventLoggingDS;
                }
                finally
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    Cursor.Show();
                }

                Common.SendEventLogNotification(activeDirectorySyncSettings, eventLoggingDS, Strings.Decoder.Get(38488));                

                // The report opens when processing logs are enabled or when the log holds any
                // error or warning. Only a clean run with the setting off gets the short success
                // box.
                if (activeDirectorySyncSettings.UIShowProcessingLogs || eventLoggingDS.GetEventCount(SeverityLevel.Error) > 0 || eventLoggingDS.GetEventCount(SeverityLevel.Warning) > 0)
                {
                    frmEventLoggingDSReport frmEventLoggingDSReport = new frmEventLoggingDSReport(Common.GetEventLoggingConnectionString(), eventLoggingDS, Strings.Decoder.Get(38552), true);
                    frmEventLoggingDSReport.ShowDialog(this);
                }
                else
                {
                    MessageBox.Show(this.Parent, Strings.Decoder.Get(38628), Strings.Decoder.Get(38688), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                
            }
            catch (Exception e)
            {
                Common.ShowException(e, Strings.Decoder.Get(38730), this.Parent);
            }
        }

        /// <summary>
        /// errorInformation is empty unless the domain check hands back an inner exception. The
        /// boolean result and the message are returned independently, so a true result may still
        /// come with text. Before Initialize, the method shows the message box and returns false
        /// with empty text.
        /// </summary>
        public bool IsAnyDomainControllerAlive(out string errorInformation)
        {
            errorInformation = string.Empty;

            if(!isInitialized)
            {
                ShowNotInitializedMessage();
                return false;
            }

            Exception innerEx = null;
            var isAnyDomainControllerAlive = activeDirectoryFunctions.IsAnyDomainControllerAlive(ref innerEx);

            if (innerEx != null)
            {
                errorInformation = innerEx.Message;
            }

            return isAnyDomainControllerAlive;
        }

        /// <summary>
        /// Rebuilds both lists from the given data set and makes it the current one. The data is
        /// committed before and after the demo filter, so demo deletions become permanent. The
        /// baseline is replaced when requested, and then colors and button states are refreshed. A
        /// null argument throws ArgumentNullException.
        /// </summary>
        public void RebindToUpdatedData(ADGroupsAndUsersDS adGroupsAndUsersDS, bool makeThisDataTheNewBaseline)
        {
            if (!isInitialized)
            {
                ShowNotInitializedMessage();
                return;
            }

            if (adGroupsAndUsersDS == null)
            {
                throw new ArgumentNullException(Strings.Decoder.Get(638));
            }

            // Committing first means no row is Added or Deleted going into the loops. A Delete
            // below then only marks an unchanged row and does not remove it from the table being
            // enumerated. Reading DisplayName or EmailAddress on a row already deleted would
            // throw.
            adGroupsAndUsersDS.AcceptChanges();

            currentADGroupsAndUsersDS = adGroupsAndUsersDS;
            // Clearing also removes the two placeholder rows the designer adds in
            // InitializeComponent.
            lvSelectedGroups.Items.Clear();
            lvUsersLinkedToAD.Items.Clear();
            foreach (ADGroupsAndUsersDS.CTCADGroupRow r in currentADGroupsAndUsersDS.CTCADGroup)
            {
                // In demo mode, groups whose lower-cased display name lacks the demo prefix are
                // deleted from the data set itself, not just hidden. Users are filtered the same
                // way at 378, but by e-mail address.
                if (chkDemoMode.Checked && !r.DisplayName.ToLowerInvariant().StartsWith(Strings.Decoder.Get(38766)))
                {
                    r.Delete();
                }
                else
                {
                    // The row goes into Tag so that coloring, removal and double-click can reach
                    // it from the item.
                    lvSelectedGroups.Items.Add(r.DisplayName).Tag = r;
                }
            }

            foreach (ADGroupsAndUsersDS.TELBEZOUserRow u in currentADGroupsAndUsersDS.TELBEZOUser)
            {
                if (chkDemoMode.Checked && !u.EmailAddress.ToLowerInvariant().StartsWith(Strings.Decoder.Get(38766)))
                {
                    u.Delete();
                }
                else
                {
                    ListViewItem listViewItem = lvUsersLinkedToAD.Items.Add(u.DisplayName);
                    listViewItem.SubItems.Add(u.EmailAddress);
                    listViewItem.Tag = u;
                }
            }

            // This second commit removes the rows that demo mode deleted, so they also disappear
            // from the baseline copy taken next.
            currentADGroupsAndUsersDS.AcceptChanges();

            if (makeThisDataTheNewBaseline)
            {
                baselineADGroupsAndUsersDS = (ADGroupsAndUsersDS)currentADGroupsAndUsersDS.Copy();
            }

            ColorListViewItems();
            UpdateControlStates();
        }

        /// <summary>
        /// Returns false both before Initialize and when IsEqual finds the current set matches the
        /// baseline. Any difference reported by IsEqual returns true.
        /// </summary>
        public bool ChangesHaveBeenMade()
        {
            if(!isInitialized)
            {
                ShowNotInitializedMessage();
                return false;
            }

            if (currentADGroupsAndUsersDS.IsEqual(baselineADGroupsAndUsersDS))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Enables the remove-user and unlink controls only when a user is selected, and the group
        /// remove button and menu item only when a group is selected. It runs after every rebind
        /// and on every selection change in either list.
        /// </summary>
        private void UpdateControlStates()
        {
            try
            {
                if (lvUsersLinkedToAD.SelectedItems.Count == 0)
                {
                    btnRemoveUser.Enabled = false;
                }
                else
                {
                    btnRemoveUser.Enabled = true;
                }

                if (lvSelectedGroups.SelectedItems.Count == 0)
                {
                    removeGroupToolStripMenuItem.Enabled = false;
                    btnRemoveGroup.Enabled = false;
                }
                else
                {
                    removeGroupToolStripMenuItem.Enabled = true;
                    btnRemoveGroup.Enabled = true;
                }

                if (lvUsersLinkedToAD.SelectedItems.Count == 0)
                {
                    btnUnlinkUser.Enabled = false;
                    unlinkUserToolStripMenuItem.Enabled = false;
                }
                else
                {
                    btnUnlinkUser.Enabled = true;
                    unlinkUserToolStripMenuItem.Enabled = true;
                }
            }
            catch
            {
                //Intentionally swallow errors I am concerned could occur if the data is in the middle of being changed while
                //this method is being called.  This method will be called again shortly, after having a chance to proceed
                //from the middle.
            }            
        }

        /// <summary>
        /// The box is parented to the hosting control rather than to this control.
        /// </summary>
        private void ShowNotInitializedMessage()
        {
            MessageBox.Show(this.Parent, Strings.Decoder.Get(38778), Strings.Decoder.Get(38872), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Looks the group up across the forest by its SAM account name and stored system ID. When
        /// found, the member dialog opens in the current demo-mode state. When not found, a warning
        /// naming the group's display name is shown. Only the returned principal is used from this
        /// lookup.
        /// </summary>
        private void ShowGroupMembers(ADGroupsAndUsersDS.CTCADGroupRow adGroupRow)
        {
               
            string distinguisedName = null;
            Domain domain = null;
            DirectoryEntry groupDirectoryEntry = null;

            GroupPrincipal groupPrincipal = activeDirectoryFunctions.FindGroupInForest(adGroupRow.ADSamAccountName, adGroupRow.ADSystemID, out distinguisedName, out domain, out groupDirectoryEntry, null);
            if (groupPrincipal != null)
            {
                frmShowUsers frmShowUsers = new frmShowUsers(Properties.Settings.Default.TELBEZOConnectionString, groupPrincipal, true, chkDemoMode.Checked);
                frmShowUsers.Text = string.Format(Strings.Decoder.Get(38920), groupPrincipal.Name);
                frmShowUsers.ShowDialog(this);
            }
            else
            {
                string debugInformation = string.Format(Strings.Decoder.Get(39078), adGroupRow.DisplayName);
                MessageBox.Show(this.Parent, debugInformation, Strings.Decoder.Get(39184), MessageBoxButtons.OK, MessageBoxIcon.Warning);              
            }
        }

        /// <summary>
        /// Cancelling the browser returns before any logger is created. Otherwise the selected
        /// groups go to the BLL, which adds new groups or updates existing ones in the current data
        /// set, and the lists are rebound. The finally block then recolors, notifies and optionally
        /// shows the report, even after a failure.
        /// </summary>
        private void AddADGroups()
        {
            if(!isInitialized)
            {
                ShowNotInitializedMessage();
                return;
            }

            frmActiveDirectoryBrowser frmActiveDirectoryBrowser = new frmActiveDirectoryBrowser(activeDirectoryFunctions, chkDemoMode.Checked);
            frmActiveDirectoryBrowser.Text = Strings.Decoder.Get(39218);
            frmActiveDirectoryBrowser.TopMost = true;
            string debugInformation = Strings.Decoder.Get(39336);

            if (frmActiveDirectoryBrowser.ShowDialog(this) == DialogResult.Cancel)
            {
                return;
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            Cursor.Show();
            EventLoggingDSFunctions eventLoggingDSFunctions = new EventLoggingDSFunctions(Common.GetEventLoggingConnectionString(), true, false, false);
            EventLoggingDSFunctions eventLoggingDSFunctionsForRealTimeLogging = null;
            if (activeDirectorySyncSettings.GenerateADSynchRealTimeDebugLog)
            {
                eventLoggingDSFunctionsForRealTimeLogging = Common.CreateRealTimeDebugLogger(Strings.Decoder.Get(13118));
            }

            try
            {
                List<GroupPrincipal> groupPrincipalList = frmActiveDirectoryBrowser.GetSelectedGroups();
                activeDirectorySyncBLL.AddAndUpdateGroupsAsNeeded(groupPrincipalList, currentADGroupsAndUsersDS, eventLoggingDSFunctions, Parent, eventLoggingDSFunctionsForRealTimeLogging);

                RebindToUpdatedData(currentADGroupsAndUsersDS, false);
            }
            catch (Exception ex)
            {
                // The decoded text in debugInformation is passed in the application-name position,
                // and the message goes only to the real-time logger. The user sees the error
                // through ShowException.
                Common.LogEvent(SeverityLevel.Error, ex.Message, debugInformation, eventLoggingDSFunctionsForRealTimeLogging);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Cursor.Show();

                Common.ShowException(ex, Strings.Decoder.Get(39378), this.Parent);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Cursor.Show();
                // Recoloring sits in finally so the lists are colored even when the rebind at 520
                // was skipped by an exception.
                ColorListViewItems();

                Common.SendEventLogNotification(activeDirectorySyncSettings, eventLoggingDSFunctions.EventLoggingDS, Strings.Decoder.Get(39466));

                if (activeDirectorySyncSettings.UIShowProcessingLogs)
                {
                    frmEventLoggingDSReport frmEventLoggingDSReport = new frmEventLoggingDSReport(Common.GetEventLoggingConnectionString(), eventLoggingDSFunctions.EventLoggingDS, Strings.Decoder.Get(39532), true);
                    frmEventLoggingDSReport.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Adds the users picked in the search dialog. Every user shares the one domain that the
        /// dialog returns. Verbose start and end markers go to the real-time logger around the
        /// work. Errors are shown, not rethrown, and the finally block notifies, may show the
        /// report, and then rebinds, so the report appears before the lists repaint.
        /// </summary>
        private void AddADUsers()
        {
            if (!isInitialized)
            {
                ShowNotInitializedMessage();
                return;
            }

            frmSearchADUsers frmSearchADUsers = new frmSearchADUsers(true, activeDirectoryFunctions, chkDemoMode.Checked);
            frmSearchADUsers.TopMost = true;

            if (frmSearchADUsers.ShowDialog(this) == DialogResult.Cancel)
            {
                return;
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            Cursor.Show();

            string debugInformation = string.Empty;
            string applicationNameForEventLogger = Strings.Decoder.Get(39576);
            // Passed by ref to every AddOrUpdateUser call, so a value set while processing one
            // user carries over to the next.
            bool willFindGroupsToMemberAndMemberOf = false;


            EventLoggingDSFunctions eventLoggingDSFunctions = new EventLoggingDSFunctions(Common.GetEventLoggingConnectionString(), true, false, false);
            EventLoggingDSFunctions eventLoggingDSFunctionsForRealTimeLogging = null;
            if (activeDirectorySyncSettings.GenerateADSynchRealTimeDebugLog)
            {
                eventLoggingDSFunctionsForRealTimeLogging = Common.CreateRealTimeDebugLogger(Strings.Decoder.Get(13118));
            }

            // Start marker. It pairs with the end marker after the finally block, and because
            // errors are caught above, that end marker is reached after both success and failure.
            debugInformation = $"{applicationNameForEventLogger.ToUpperInvariant()}" + Strings.Decoder.Get(620);
            Common.LogEvent(SeverityLevel.Verbose, debugInformation, applicationNameForEventLogger, eventLoggingDSFunctionsForRealTimeLogging);

            try
            {
                Domain domainOfUserPrincipal = null;
                List<UserPrincipal> userPrincipalList = frmSearchADUsers.GetSelectedUsers(out domainOfUserPrincipal);

                foreach (UserPrincipal userPrincipal in userPrincipalList)
                {
                    // Reset for each user before it is handed to the BLL.
                    bool haveAlreadyPulledDataForGroup = false;

                    activeDirectorySyncBLL.AddOrUpdateUser(currentADGroupsAndUsersDS, userPrincipal, domainOfUserPrincipal, eventLoggingDSFunctions, ref willFindGroupsToMemberAndMemberOf, out haveAlreadyPulledDataForGroup, eventLoggingDSFunctionsForRealTimeLogging);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Cursor.Show();

                Common.LogEvent(SeverityLevel.Error, ex.Message, applicationNameForEventLogger, eventLoggingDSFunctionsForRealTimeLogging);
                Common.ShowException(ex, Strings.Decoder.Get(39618), this.Parent);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Cursor.Show();

                Common.SendEventLogNotification(activeDirectorySyncSettings, eventLoggingDSFunctions.EventLoggingDS, Strings.Decoder.Get(39672));

                if (activeDirectorySyncSettings.UIShowProcessingLogs)
                {
                    frmEventLoggingDSReport frmEventLoggingDSReport = new frmEventLoggingDSReport(Common.GetEventLoggingConnectionString(), eventLoggingDSFunctions.EventLoggingDS, null, true);
                    frmEventLoggingDSReport.ShowDialog(this.Parent);
                }

                RebindToUpdatedData(currentADGroupsAndUsersDS, false);
            }
            debugInformation = $"{applicationNameForEventLogger.ToUpperInvariant()}" + Strings.Decoder.Get(1318);
            Common.LogEvent(SeverityLevel.Verbose, debugInformation, applicationNameForEventLogger, eventLoggingDSFunctionsForRealTimeLogging);
        }

        /// <summary>
        /// Asks for confirmation, then sends a notification built from a new, empty event log. A
        /// send failure is logged into that same log instead of being thrown, so the optional
        /// report shows it. The lists are rebound at the end, without a new baseline.
        /// </summary>
        private void SendTestNotification()
        {
            string debugInformation = Strings.Decoder.Get(39736);
            if (MessageBox.Show(this, Strings.Decoder.Get(39798), Strings.Decoder.Get(40046), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            EventLoggingDSFunctions eventLoggingDSFunctions = new EventLoggingDSFunctions(Common.GetEventLoggingConnectionString(), true, false, false);
            if (activeDirectorySyncSettings.GenerateADSynchRealTimeDebugLog)
            {
                Common.CreateRealTimeDebugLogger(Strings.Decoder.Get(13118));
            }

            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                Cursor.Show();

                Common.SendEventLogNotification(activeDirectorySyncSettings, eventLoggingDSFunctions.EventLoggingDS, Strings.Decoder.Get(40084));
            }
            catch (Exception ex)
            {
                Common.LogEvent(SeverityLevel.Error, ex.Message, debugInformation, eventLoggingDSFunctions);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Cursor.Show();
            }

            if (activeDirectorySyncSettings.UIShowProcessingLogs)
            {
                frmEventLoggingDSReport frmEventLoggingDSReport = new frmEventLoggingDSReport(Common.GetEventLoggingConnectionString(), eventLoggingDSFunctions.EventLoggingDS, null, true);
                frmEventLoggingDSReport.ShowDialog(this.Parent);
            }

            RebindToUpdatedData(currentADGroupsAndUsersDS, false);
        }

        /// <summary>
        /// Returns silently when no user is selected, before asking. After a Yes, each selected row
        /// is passed to the BLL for unlinking, and items whose Tag is not a user row are skipped by
        /// the as-cast. Exceptions are not caught here; the menu and button handlers catch them.
        /// </summary>
        private void UnlinkSelectedUsersFromAD()
        {
            if (lvUsersLinkedToAD.SelectedItems.Count == 0)
            {
                return;
            }

            if (MessageBox.Show(this, Strings.Decoder.Get(40152), Strings.Decoder.Get(40354), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            EventLoggingDSFunctions eventLoggingDSFunctions = new EventLoggingDSFunctions(Common.GetEventLoggingConnectionString(), true, false, false);

            foreach (ListViewItem item in lvUsersLinkedToAD.SelectedItems)
            {
                ADGroupsAndUsersDS.TELBEZOUserRow userRow = item.Tag as ADGroupsAndUsersDS.TELBEZOUserRow;
                if (userRow != null)
                {
                    activeDirectorySyncBLL.UnlinkUserRowFromAD(userRow, eventLoggingDSFunctions);
                }
            }

            Common.SendEventLogNotification(activeDirectorySyncSettings, eventLoggingDSFunctions.EventLoggingDS, Strings.Decoder.Get(40402));

            if (activeDirectorySyncSettings.UIShowProcessingLogs)
            {
                frmEventLoggingDSReport frmEventLoggingDSReport = new frmEventLoggingDSReport(Common.GetEventLoggingConnectionString(), eventLoggingDSFunctions.EventLoggingDS, null, true);
                frmEventLoggingDSReport.ShowDialog(this.Parent);
            }

            RebindToUpdatedData(currentADGroupsAndUsersDS, false);
        }

        /// <summary>
        /// Recolors every item from the change flags on its Tag row. Items without a matching row
        /// keep their current colors.
        /// </summary>
        private void ColorListViewItems()
        {
            foreach (ListViewItem item in lvSelectedGroups.Items)
            {
                ADGroupsAndUsersDS.CTCADGroupRow adGroupRow = item.Tag as ADGroupsAndUsersDS.CTCADGroupRow;

                if (adGroupRow != null)
                {
                    ApplyChangeStateColors(item, adGroupRow.ChangeStatesEnum);
                    
                }
            }

            foreach (ListViewItem item in lvUsersLinkedToAD.Items)
            {
                ADGroupsAndUsersDS.TELBEZOUserRow userRow = item.Tag as ADGroupsAndUsersDS.TELBEZOUserRow;
                if (userRow != null)
                {
                    ApplyChangeStateColors(item, userRow.ChangeStatesEnum);

                }
            }

        }

        /// <summary>
        /// Starts from unchanged (black on light green), then tests the flags in a fixed order,
        /// with each match overwriting the previous one, so the last match wins. For example, Added
        /// with Modified ends up yellow, and Modified with DeletedFromAD ends up white on
        /// orange-red. DeletedManually and DemoDeletedUser share the final white-on-red. The colors
        /// match the legend labels built in the designer.
        /// </summary>
        private void ApplyChangeStateColors(ListViewItem item, ChangeStates changeStates)
        {
            item.ForeColor = Color.Black;
            item.BackColor = Color.LightGreen;

            if (changeStates.HasFlag(ChangeStates.Added))
            {
                item.ForeColor = Color.Black;
                item.BackColor = Color.LightBlue;
            }

            if (changeStates.HasFlag(ChangeStates.Modified))
            {
                item.ForeColor = Color.Black;
                item.BackColor = Color.Yellow;
            }

            if (changeStates.HasFlag(ChangeStates.DisabledInAD))
            {
                item.ForeColor = Color.Black;
                item.BackColor = Color.Pink;
            }

            if (changeStates.HasFlag(ChangeStates.DeletedFromAD))
            {
                item.ForeColor = Color.White;
                item.BackColor = Color.OrangeRed;
            }

            if (changeStates.HasFlag(ChangeStates.DeletedManually) || changeStates.HasFlag(ChangeStates.DemoDeletedUser))
            {
                item.ForeColor = Color.White;
                item.BackColor = Color.Red;
            }
        }

        /// <summary>
        /// After a Yes, every selected group row is passed to the BLL for deletion. The data is
        /// then committed and rebound, and the notification and optional report follow. Focus
        /// finally moves to the legend checkbox.
        /// </summary>
        private void RemoveSelectedGroups()
        {
            if (lvSelectedGroups.Items.Count > 0)
            {
                if (MessageBox.Show(this.Parent, Strings.Decoder.Get(40462), Strings.Decoder.Get(40570), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
                EventLoggingDSFunctions eventLoggingDSFunctions = new EventLoggingDSFunctions(Common.GetEventLoggingConnectionString(), true, false, false);

                // Walks the selection from last to first. The cast is direct, so a Tag holding
                // anything but a group row throws InvalidCastException, which the calling handler
                // catches.
                for (int i = lvSelectedGroups.SelectedItems.Count - 1; i >= 0; i--)
                {
                    ADGroupsAndUsersDS.CTCADGroupRow adGroupRow = (ADGroupsAndUsersDS.CTCADGroupRow)lvSelectedGroups.SelectedItems[i].Tag;
                    if (adGroupRow != null)
                    {
                        activeDirectorySyncBLL.DeleteGroup(adGroupRow, eventLoggingDSFunctions);
                    }
                }

                // Commits what DeleteGroup changed before the rebind redraws the lists. No new
                // baseline is taken, so ChangesHaveBeenMade reports the removal.
                currentADGroupsAndUsersDS.AcceptChanges();
                RebindToUpdatedData(currentADGroupsAndUsersDS, false);

                Common.SendEventLogNotification(activeDirectorySyncSettings, eventLoggingDSFunctions.EventLoggingDS, Strings.Decoder.Get(40606));
                if (activeDirectorySyncSettings.UIShowProcessingLogs)
                {
                    frmEventLoggingDSReport frmEventLoggingDSReport = new frmEventLoggingDSReport(Common.GetEventLoggingConnectionString(), eventLoggingDSFunctions.EventLoggingDS, null, true);
                    frmEventLoggingDSReport.ShowDialog(this.Parent);
                }

                chkShowLegend.Focus();
            }
        }

        /// <summary>
        /// The same flow as group removal, but for the selected user rows through DeleteUser,
        /// without moving focus at the end.
        /// </summary>
        private void RemoveSelectedUsers()
        {
            if (lvUsersLinkedToAD.Items.Count > 0)
            {
                if (MessageBox.Show(this.Parent, Strings.Decoder.Get(40654), Strings.Decoder.Get(40570), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
                EventLoggingDSFunctions eventLoggingDSFunctions = new EventLoggingDSFunctions(Common.GetEventLoggingConnectionString(), true, false, false);

                for (int i = lvUsersLinkedToAD.SelectedItems.Count - 1; i >= 0; i--)
                {
                    ADGroupsAndUsersDS.TELBEZOUserRow userRow = (ADGroupsAndUsersDS.TELBEZOUserRow)lvUsersLinkedToAD.SelectedItems[i].Tag;
                    if (userRow != null)
                    {
                        activeDirectorySyncBLL.DeleteUser(userRow, eventLoggingDSFunctions);
                    }
                }

                currentADGroupsAndUsersDS.AcceptChanges();
                RebindToUpdatedData(currentADGroupsAndUsersDS, false);

                Common.SendEventLogNotification(activeDirectorySyncSettings, eventLoggingDSFunctions.EventLoggingDS, Strings.Decoder.Get(40760));
                if (activeDirectorySyncSettings.UIShowProcessingLogs)
                {
                    frmEventLoggingDSReport frmEventLoggingDSReport = new frmEventLoggingDSReport(Common.GetEventLoggingConnectionString(), eventLoggingDSFunctions.EventLoggingDS, null, true);
                    frmEventLoggingDSReport.ShowDialog(this.Parent);
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Checks initialization itself before calling AddADGroups, which checks again. Any
        /// exception surfaces as an exception dialog.
        /// </summary>
        private void btnAddADGroup_Click(object sender, EventArgs e)
        {
            try
            {
                if (!isInitialized)
                {
                    ShowNotInitializedMessage();
                    return;
                }

                AddADGroups();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(40806), this.Parent);
            }
        }

        /// <summary>
        /// Delete removes the selected groups, after the same initialization check the add handler
        /// makes. Ctrl+A selects every item, and each selection change raises SelectedIndexChanged,
        /// which refreshes the button states.
        /// </summary>
        private void lvSelectedGroups_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    if (!isInitialized)
                    {
                        ShowNotInitializedMessage();
                        return;
                    }

                    RemoveSelectedGroups();
                }
                else if (e.KeyCode == Keys.A && e.Control)
                {
                    foreach (ListViewItem item in lvSelectedGroups.Items)
                    {
                        item.Selected = true;
                    }
                }
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(40836), this.Parent);
            }
        }

        private void btnAddADUser_Click(object sender, EventArgs e)
        {
            try
            {
                if (!isInitialized)
                {
                    ShowNotInitializedMessage();
                    return;
                }

                AddADUsers();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(40916), this.Parent);
            }
        }

        /// <summary>
        /// Clicking the column already sorted flips its order. Clicking another column sorts by it
        /// ascending. For example, starting from column 0 ascending, a click on column 0 gives
        /// descending, and a click on column 1 then gives column 1 ascending.
        /// </summary>
        private void lvSelectedGroups_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                if (e.Column == selectedGroupsColumnSorter.GetSortColumn())
                {

                    if (selectedGroupsColumnSorter.GetOrder() == SortOrder.Ascending)
                    {
                        selectedGroupsColumnSorter.SetOrder(SortOrder.Descending);
                    }
                    else
                    {
                        selectedGroupsColumnSorter.SetOrder(SortOrder.Ascending);
                    }
                }
                else
                {

                    selectedGroupsColumnSorter.SetSortColumn(e.Column);
                    selectedGroupsColumnSorter.SetOrder(SortOrder.Ascending);
                }

                lvSelectedGroups.Sort();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(40982), this.Parent);
            }
        }

        /// <summary>
        /// Same toggle rule as the groups list, applied to the user list's name and e-mail columns.
        /// </summary>
        private void lvUsersLinkedToAD_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                if (e.Column == usersLinkedToADColumnSorter.GetSortColumn())
                {

                    if (usersLinkedToADColumnSorter.GetOrder() == SortOrder.Ascending)
                    {
                        usersLinkedToADColumnSorter.SetOrder(SortOrder.Descending);
                    }
                    else
                    {
                        usersLinkedToADColumnSorter.SetOrder(SortOrder.Ascending);
                    }
                }
                else
                {

                    usersLinkedToADColumnSorter.SetSortColumn(e.Column);
                    usersLinkedToADColumnSorter.SetOrder(SortOrder.Ascending);
                }
                lvUsersLinkedToAD.Sort();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41050), this.Parent);
            }
        }

        private void chkShowLegend_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                pnlLegend.Visible = false;
                scMain.Height = chkShowLegend.Top - 10;
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41180), this.Parent);
            }
        }

        private void removeGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                RemoveSelectedGroups();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41236), this.Parent);
            }
        }

        private void unlinkUserToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                UnlinkSelectedUsersFromAD();
            }
            catch(Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41364), this.Parent);
            }            
        }

        private void btnUnlinkUser_Click(object sender, EventArgs e)
        {
            try
            {
                UnlinkSelectedUsersFromAD();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41364), this.Parent);
            }
        }

        private void lvUsersLinkedToAD_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                UpdateControlStates();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41438), this.Parent);
            }
        }

        private void lvSelectedGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                UpdateControlStates();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41510), this.Parent);
            }
        }

        private void btnRemoveGroup_Click(object sender, EventArgs e)
        {
            try
            {
                RemoveSelectedGroups();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41570), this.Parent);
            }
        }

        private void btnRemoveUser_Click(object sender, EventArgs e)
        {
            try
            {
                RemoveSelectedUsers();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41630), this.Parent);
            }
        }

        private void addGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (!isInitialized)
                {
                    ShowNotInitializedMessage();
                    return;
                }

                AddADGroups();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(40806), this.Parent);
            }
        }

        /// <summary>
        /// Unlike the add-group menu handler, this one does not check initialization first. It
        /// relies on the check inside AddADUsers.
        /// </summary>
        private void addUserToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                AddADUsers();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41688), this.Parent);
            }
        }

        private void sendTestNotificationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SendTestNotification();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41716), this.Parent);
            }
        }

        /// <summary>
        /// Acts only when exactly one group is selected. Deleted or detached rows are skipped
        /// because reading their fields would throw, and groups flagged DeletedFromAD are skipped
        /// before any forest lookup is tried.
        /// </summary>
        private void lvSelectedGroups_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (lvSelectedGroups.SelectedItems.Count == 1)
                {
                    ADGroupsAndUsersDS.CTCADGroupRow adGroupRow = (ADGroupsAndUsersDS.CTCADGroupRow)lvSelectedGroups.SelectedItems[0].Tag;

                    if (adGroupRow.RowState == DataRowState.Deleted || adGroupRow.RowState == DataRowState.Detached)
                    {
                        return;
                    }

                    if (adGroupRow.ChangeStatesEnum.HasFlag(ChangeStates.DeletedFromAD))
                    {
                        return;
                    }
                    else
                    {
                        ShowGroupMembers(adGroupRow);
                    }
                }
            }
            catch(Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41868), this.Parent);
            }
           
        }

        /// <summary>
        /// Only Ctrl+A is handled here. Unlike the groups list, pressing Delete in the user list
        /// does nothing.
        /// </summary>
        private void lvUsersLinkedToAD_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.A && e.Control)
                {
                    foreach (ListViewItem item in lvUsersLinkedToAD.Items)
                    {
                        item.Selected = true;
                    }
                }                
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(41986), this.Parent);
            }
        }

        /// <summary>
        /// After confirmation, sets the flag on every live group to DeletedManually. It also sets
        /// DemoDeletedUser on every live user whose e-mail starts with the demo prefix, ignoring
        /// case. Both are plain assignments, so any earlier flags are replaced, not combined. The
        /// rows stay in the data set, and the rebind only recolors them red.
        /// </summary>
        private void demoDeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show(this, Strings.Decoder.Get(42198), Strings.Decoder.Get(42308), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }

                foreach (ADGroupsAndUsersDS.CTCADGroupRow groupRow in currentADGroupsAndUsersDS.CTCADGroup)
                {
                    if (groupRow.RowState != DataRowState.Deleted && groupRow.RowState != DataRowState.Detached)
                    {
                        groupRow.ChangeStatesEnum = ChangeStates.DeletedManually;
                    }
                }

                foreach (ADGroupsAndUsersDS.TELBEZOUserRow userRow in currentADGroupsAndUsersDS.TELBEZOUser)
                {
                    if (userRow.RowState != DataRowState.Deleted && userRow.RowState != DataRowState.Detached)
                    {
                        // The current user's own row is never marked, even when its address
                        // carries the prefix.
                        if (userRow.ID != currentTELBEZOUserID && userRow.EmailAddress.StartsWith(Strings.Decoder.Get(38766), StringComparison.InvariantCultureIgnoreCase))
                        {
                            userRow.ChangeStatesEnum = ChangeStates.DemoDeletedUser;
                        }
                    }
                }

                RebindToUpdatedData(currentADGroupsAndUsersDS, false);

                MessageBox.Show(this, Strings.Decoder.Get(42348), Strings.Decoder.Get(42494), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception exc)
            {
                Common.ShowException(exc, Strings.Decoder.Get(42534), this.Parent);
            }
        }

        /// <summary>
        /// The demo-delete context menu is reachable only while demo mode is checked.
        /// </summary>
        private void chkDemoMode_CheckedChanged(object sender, EventArgs e)
        {
            if (chkDemoMode.Checked)
            {
                chkDemoMode.ContextMenuStrip = cmsDemoMode;
            }
            else
            {
                chkDemoMode.ContextMenuStrip = null;
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Disposes the designer container, which owns the context menus and the tooltip, before
        /// the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Each list view gets one placeholder row here, and Initialize's first
        /// rebind clears them. The remove and unlink controls start disabled, and the legend
        /// checkbox, the unlink button and the demo checkbox start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctlADSynchronizer));
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            Strings.Decoder.Get(42596),
            Strings.Decoder.Get(42620)}, 2, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font(Strings.Decoder.Get(42648), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))));
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(new string[] {
            Strings.Decoder.Get(42692),
            Strings.Decoder.Get(42728)}, 2, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font(Strings.Decoder.Get(42648), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))));
            this.btnAddADGroup = new System.Windows.Forms.Button();
            this.lblGroups = new System.Windows.Forms.Label();
            this.lblUsers = new System.Windows.Forms.Label();
            this.lvSelectedGroups = new System.Windows.Forms.ListView();
            this.chGroupName = new System.Windows.Forms.ColumnHeader();
            this.scMain = new System.Windows.Forms.SplitContainer();
            this.btnRemoveGroup = new System.Windows.Forms.Button();
            this.lvUsersLinkedToAD = new System.Windows.Forms.ListView();
            this.chUserName = new System.Windows.Forms.ColumnHeader();
            this.chEmailAddress = new System.Windows.Forms.ColumnHeader();
            this.btnAddADUser = new System.Windows.Forms.Button();
            this.btnUnlinkUser = new System.Windows.Forms.Button();
            this.btnRemoveUser = new System.Windows.Forms.Button();
            this.chkShowLegend = new System.Windows.Forms.CheckBox();
            this.pnlLegend = new System.Windows.Forms.Panel();
            this.lblLegendDeletedManually = new System.Windows.Forms.Label();
            this.lblLegendDeletedFromAD = new System.Windows.Forms.Label();
            this.lblLegendDisabledInAD = new System.Windows.Forms.Label();
            this.lblLegendModified = new System.Windows.Forms.Label();
            this.lblLegendAdded = new System.Windows.Forms.Label();
            this.lblLegendUnchanged = new System.Windows.Forms.Label();
            this.lblLegendDescription = new System.Windows.Forms.Label();
            this.cmsGroups = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsUsers = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unlinkUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsTestNotification = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sendTestNotificationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chkDemoMode = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.cmsDemoMode = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.demoDeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.scMain)).BeginInit();
            this.scMain.Panel1.SuspendLayout();
            this.scMain.Panel2.SuspendLayout();
            this.scMain.SuspendLayout();
            this.pnlLegend.SuspendLayout();
            this.cmsGroups.SuspendLayout();
            this.cmsUsers.SuspendLayout();
            this.cmsTestNotification.SuspendLayout();
            this.cmsDemoMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAddADGroup
            // 
            this.btnAddADGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddADGroup.Image = ((System.Drawing.Image)(resources.GetObject(Strings.Decoder.Get(42762))));
            this.btnAddADGroup.Location = new System.Drawing.Point(6, 266);
            this.btnAddADGroup.Name = Strings.Decoder.Get(42804);
            this.btnAddADGroup.Size = new System.Drawing.Size(36, 25);
            this.btnAddADGroup.TabIndex = 2;
            this.toolTip.SetToolTip(this.btnAddADGroup, Strings.Decoder.Get(42834));
            this.btnAddADGroup.UseVisualStyleBackColor = true;
            this.btnAddADGroup.Click += new System.EventHandler(this.btnAddADGroup_Click);
            // 
            // lblGroups
            // 
            this.lblGroups.AutoSize = true;
            this.lblGroups.Location = new System.Drawing.Point(5, 7);
            this.lblGroups.Name = Strings.Decoder.Get(34598);
            this.lblGroups.Size = new System.Drawing.Size(59, 13);
            this.lblGroups.TabIndex = 0;
            this.lblGroups.Text = Strings.Decoder.Get(42934);
            // 
            // lblUsers
            // 
            this.lblUsers.AutoSize = true;
            this.lblUsers.Location = new System.Drawing.Point(10, 7);
            this.lblUsers.Name = Strings.Decoder.Get(42956);
            this.lblUsers.Size = new System.Drawing.Size(52, 13);
            this.lblUsers.TabIndex = 0;
            this.lblUsers.Text = Strings.Decoder.Get(42972);
            // 
            // lvSelectedGroups
            // 
            this.lvSelectedGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvSelectedGroups.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chGroupName});
            this.lvSelectedGroups.FullRowSelect = true;
            this.lvSelectedGroups.HideSelection = false;
            listViewItem1.StateImageIndex = 0;
            this.lvSelectedGroups.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lvSelectedGroups.Location = new System.Drawing.Point(6, 28);
            this.lvSelectedGroups.Name = Strings.Decoder.Get(37396);
            this.lvSelectedGroups.Size = new System.Drawing.Size(129, 234);
            this.lvSelectedGroups.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvSelectedGroups.TabIndex = 1;
            this.lvSelectedGroups.UseCompatibleStateImageBehavior = false;
            this.lvSelectedGroups.View = System.Windows.Forms.View.Details;
            this.lvSelectedGroups.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvSelectedGroups_ColumnClick);
            this.lvSelectedGroups.SelectedIndexChanged += new System.EventHandler(this.lvSelectedGroups_SelectedIndexChanged);
            this.lvSelectedGroups.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvSelectedGroups_KeyUp);
            this.lvSelectedGroups.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvSelectedGroups_MouseDoubleClick);
            // 
            // chGroupName
            // 
            this.chGroupName.Text = Strings.Decoder.Get(37432);
            this.chGroupName.Width = 170;
            // 
            // scMain
            // 
            this.scMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scMain.Location = new System.Drawing.Point(3, 3);
            this.scMain.Name = Strings.Decoder.Get(37014);
            // 
            // scMain.Panel1
            // 
            this.scMain.Panel1.Controls.Add(this.btnRemoveGroup);
            this.scMain.Panel1.Controls.Add(this.lvSelectedGroups);
            this.scMain.Panel1.Controls.Add(this.btnAddADGroup);
            this.scMain.Panel1.Controls.Add(this.lblGroups);
            // 
            // scMain.Panel2
            // 
            this.scMain.Panel2.Controls.Add(this.lblUsers);
            this.scMain.Panel2.Controls.Add(this.lvUsersLinkedToAD);
            this.scMain.Panel2.Controls.Add(this.btnAddADUser);
            this.scMain.Panel2.Controls.Add(this.btnUnlinkUser);
            this.scMain.Panel2.Controls.Add(this.btnRemoveUser);
            this.scMain.Size = new System.Drawing.Size(802, 292);
            this.scMain.SplitterDistance = 138;
            this.scMain.TabIndex = 0;
            // 
            // btnRemoveGroup
            // 
            this.btnRemoveGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemoveGroup.Enabled = false;
            this.btnRemoveGroup.Image = ((System.Drawing.Image)(resources.GetObject(Strings.Decoder.Get(42992))));
            this.btnRemoveGroup.Location = new System.Drawing.Point(48, 266);
            this.btnRemoveGroup.Name = Strings.Decoder.Get(43054);
            this.btnRemoveGroup.Size = new System.Drawing.Size(36, 25);
            this.btnRemoveGroup.TabIndex = 3;
            this.toolTip.SetToolTip(this.btnRemoveGroup, Strings.Decoder.Get(43104));
            this.btnRemoveGroup.UseVisualStyleBackColor = true;
            this.btnRemoveGroup.Click += new System.EventHandler(this.btnRemoveGroup_Click);
            // 
            // lvUsersLinkedToAD
            // 
            this.lvUsersLinkedToAD.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvUsersLinkedToAD.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chUserName,
            this.chEmailAddress});
            this.lvUsersLinkedToAD.FullRowSelect = true;
            this.lvUsersLinkedToAD.HideSelection = false;
            listViewItem2.StateImageIndex = 0;
            this.lvUsersLinkedToAD.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem2});
            this.lvUsersLinkedToAD.Location = new System.Drawing.Point(3, 28);
            this.lvUsersLinkedToAD.Name = Strings.Decoder.Get(43218);
            this.lvUsersLinkedToAD.Size = new System.Drawing.Size(654, 234);
            this.lvUsersLinkedToAD.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvUsersLinkedToAD.TabIndex = 1;
            this.lvUsersLinkedToAD.UseCompatibleStateImageBehavior = false;
            this.lvUsersLinkedToAD.View = System.Windows.Forms.View.Details;
            this.lvUsersLinkedToAD.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvUsersLinkedToAD_ColumnClick);
            this.lvUsersLinkedToAD.SelectedIndexChanged += new System.EventHandler(this.lvUsersLinkedToAD_SelectedIndexChanged);
            this.lvUsersLinkedToAD.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvUsersLinkedToAD_KeyUp);
            // 
            // chUserName
            // 
            this.chUserName.Text = Strings.Decoder.Get(37432);
            this.chUserName.Width = 100;
            // 
            // chEmailAddress
            // 
            this.chEmailAddress.Text = Strings.Decoder.Get(43256);
            this.chEmailAddress.Width = 181;
            // 
            // btnAddADUser
            // 
            this.btnAddADUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddADUser.Image = ((System.Drawing.Image)(resources.GetObject(Strings.Decoder.Get(43286))));
            this.btnAddADUser.Location = new System.Drawing.Point(3, 267);
            this.btnAddADUser.Name = Strings.Decoder.Get(43326);
            this.btnAddADUser.Size = new System.Drawing.Size(36, 25);
            this.btnAddADUser.TabIndex = 2;
            this.toolTip.SetToolTip(this.btnAddADUser, Strings.Decoder.Get(43354));
            this.btnAddADUser.UseVisualStyleBackColor = true;
            this.btnAddADUser.Click += new System.EventHandler(this.btnAddADUser_Click);
            // 
            // btnUnlinkUser
            // 
            this.btnUnlinkUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUnlinkUser.Enabled = false;
            this.btnUnlinkUser.Image = ((System.Drawing.Image)(resources.GetObject(Strings.Decoder.Get(43452))));
            this.btnUnlinkUser.Location = new System.Drawing.Point(0, 0);
            this.btnUnlinkUser.Name = Strings.Decoder.Get(43512);
            this.btnUnlinkUser.Size = new System.Drawing.Size(36, 25);
            this.btnUnlinkUser.TabIndex = 3;
            this.toolTip.SetToolTip(this.btnUnlinkUser, Strings.Decoder.Get(43560));
            this.btnUnlinkUser.UseVisualStyleBackColor = true;
            this.btnUnlinkUser.Visible = false;
            this.btnUnlinkUser.Click += new System.EventHandler(this.btnUnlinkUser_Click);
            // 
            // btnRemoveUser
            // 
            this.btnRemoveUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemoveUser.Enabled = false;
            this.btnRemoveUser.Image = ((System.Drawing.Image)(resources.GetObject(Strings.Decoder.Get(43802))));
            this.btnRemoveUser.Location = new System.Drawing.Point(42, 266);
            this.btnRemoveUser.Name = Strings.Decoder.Get(43862);
            this.btnRemoveUser.Size = new System.Drawing.Size(36, 25);
            this.btnRemoveUser.TabIndex = 4;
            this.toolTip.SetToolTip(this.btnRemoveUser, Strings.Decoder.Get(43104));
            this.btnRemoveUser.UseVisualStyleBackColor = true;
            this.btnRemoveUser.Click += new System.EventHandler(this.btnRemoveUser_Click);
            // 
            // chkShowLegend
            // 
            this.chkShowLegend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkShowLegend.AutoSize = true;
            this.chkShowLegend.Location = new System.Drawing.Point(11, 335);
            this.chkShowLegend.Name = Strings.Decoder.Get(43910);
            this.chkShowLegend.Size = new System.Drawing.Size(92, 17);
            this.chkShowLegend.TabIndex = 6;
            this.chkShowLegend.Text = Strings.Decoder.Get(43940);
            this.chkShowLegend.UseVisualStyleBackColor = true;
            this.chkShowLegend.Visible = false;
            this.chkShowLegend.CheckedChanged += new System.EventHandler(this.chkShowLegend_CheckedChanged);
            // 
            // pnlLegend
            // 
            this.pnlLegend.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pnlLegend.Controls.Add(this.lblLegendDeletedManually);
            this.pnlLegend.Controls.Add(this.lblLegendDeletedFromAD);
            this.pnlLegend.Controls.Add(this.lblLegendDisabledInAD);
            this.pnlLegend.Controls.Add(this.lblLegendModified);
            this.pnlLegend.Controls.Add(this.lblLegendAdded);
            this.pnlLegend.Controls.Add(this.lblLegendUnchanged);
            this.pnlLegend.Controls.Add(this.lblLegendDescription);
            this.pnlLegend.Location = new System.Drawing.Point(185, 301);
            this.pnlLegend.Name = Strings.Decoder.Get(43966);
            this.pnlLegend.Size = new System.Drawing.Size(443, 54);
            this.pnlLegend.TabIndex = 7;
            // 
            // lblLegendDeletedManually
            // 
            this.lblLegendDeletedManually.AutoSize = true;
            this.lblLegendDeletedManually.BackColor = System.Drawing.Color.Red;
            this.lblLegendDeletedManually.ForeColor = System.Drawing.Color.White;
            this.lblLegendDeletedManually.Location = new System.Drawing.Point(346, 4);
            this.lblLegendDeletedManually.Name = Strings.Decoder.Get(43988);
            this.lblLegendDeletedManually.Size = new System.Drawing.Size(89, 13);
            this.lblLegendDeletedManually.TabIndex = 6;
            this.lblLegendDeletedManually.Text = Strings.Decoder.Get(44004);
            // 
            // lblLegendDeletedFromAD
            // 
            this.lblLegendDeletedFromAD.AutoSize = true;
            this.lblLegendDeletedFromAD.BackColor = System.Drawing.Color.OrangeRed;
            this.lblLegendDeletedFromAD.ForeColor = System.Drawing.Color.White;
            this.lblLegendDeletedFromAD.Location = new System.Drawing.Point(255, 4);
            this.lblLegendDeletedFromAD.Name = Strings.Decoder.Get(44040);
            this.lblLegendDeletedFromAD.Size = new System.Drawing.Size(85, 13);
            this.lblLegendDeletedFromAD.TabIndex = 6;
            this.lblLegendDeletedFromAD.Text = Strings.Decoder.Get(44056);
            // 
            // lblLegendDisabledInAD
            // 
            this.lblLegendDisabledInAD.AutoSize = true;
            this.lblLegendDisabledInAD.BackColor = System.Drawing.Color.Pink;
            this.lblLegendDisabledInAD.Location = new System.Drawing.Point(172, 4);
            this.lblLegendDisabledInAD.Name = Strings.Decoder.Get(44090);
            this.lblLegendDisabledInAD.Size = new System.Drawing.Size(77, 13);
            this.lblLegendDisabledInAD.TabIndex = 6;
            this.lblLegendDisabledInAD.Text = Strings.Decoder.Get(44106);
            // 
            // lblLegendModified
            // 
            this.lblLegendModified.AutoSize = true;
            this.lblLegendModified.BackColor = System.Drawing.Color.Yellow;
            this.lblLegendModified.Location = new System.Drawing.Point(119, 4);
            this.lblLegendModified.Name = Strings.Decoder.Get(44138);
            this.lblLegendModified.Size = new System.Drawing.Size(47, 13);
            this.lblLegendModified.TabIndex = 6;
            this.lblLegendModified.Text = Strings.Decoder.Get(44154);
            // 
            // lblLegendAdded
            // 
            this.lblLegendAdded.AutoSize = true;
            this.lblLegendAdded.BackColor = System.Drawing.Color.LightBlue;
            this.lblLegendAdded.Location = new System.Drawing.Point(75, 4);
            this.lblLegendAdded.Name = Strings.Decoder.Get(44174);
            this.lblLegendAdded.Size = new System.Drawing.Size(38, 13);
            this.lblLegendAdded.TabIndex = 6;
            this.lblLegendAdded.Text = Strings.Decoder.Get(44190);
            // 
            // lblLegendUnchanged
            // 
            this.lblLegendUnchanged.AutoSize = true;
            this.lblLegendUnchanged.BackColor = System.Drawing.Color.LightGreen;
            this.lblLegendUnchanged.Location = new System.Drawing.Point(6, 4);
            this.lblLegendUnchanged.Name = Strings.Decoder.Get(44204);
            this.lblLegendUnchanged.Size = new System.Drawing.Size(63, 13);
            this.lblLegendUnchanged.TabIndex = 6;
            this.lblLegendUnchanged.Text = Strings.Decoder.Get(44220);
            // 
            // lblLegendDescription
            // 
            this.lblLegendDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLegendDescription.Location = new System.Drawing.Point(5, 23);
            this.lblLegendDescription.Name = Strings.Decoder.Get(44242);
            this.lblLegendDescription.Size = new System.Drawing.Size(433, 26);
            this.lblLegendDescription.TabIndex = 5;
            this.lblLegendDescription.Text = Strings.Decoder.Get(44264);
            this.lblLegendDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cmsGroups
            // 
            this.cmsGroups.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addGroupToolStripMenuItem,
            this.removeGroupToolStripMenuItem});
            this.cmsGroups.Name = Strings.Decoder.Get(44572);
            this.cmsGroups.Size = new System.Drawing.Size(315, 48);
            // 
            // addGroupToolStripMenuItem
            // 
            this.addGroupToolStripMenuItem.Name = Strings.Decoder.Get(44594);
            this.addGroupToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
            this.addGroupToolStripMenuItem.Text = Strings.Decoder.Get(44628);
            this.addGroupToolStripMenuItem.Click += new System.EventHandler(this.addGroupToolStripMenuItem_Click);
            // 
            // removeGroupToolStripMenuItem
            // 
            this.removeGroupToolStripMenuItem.Enabled = false;
            this.removeGroupToolStripMenuItem.Name = Strings.Decoder.Get(44718);
            this.removeGroupToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
            this.removeGroupToolStripMenuItem.Text = Strings.Decoder.Get(44770);
            this.removeGroupToolStripMenuItem.Click += new System.EventHandler(this.removeGroupToolStripMenuItem_Click);
            // 
            // cmsUsers
            // 
            this.cmsUsers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addUserToolStripMenuItem,
            this.unlinkUserToolStripMenuItem});
            this.cmsUsers.Name = Strings.Decoder.Get(44572);
            this.cmsUsers.Size = new System.Drawing.Size(378, 48);
            // 
            // addUserToolStripMenuItem
            // 
            this.addUserToolStripMenuItem.Name = Strings.Decoder.Get(44854);
            this.addUserToolStripMenuItem.Size = new System.Drawing.Size(377, 22);
            this.addUserToolStripMenuItem.Text = Strings.Decoder.Get(44894);
            this.addUserToolStripMenuItem.Click += new System.EventHandler(this.addUserToolStripMenuItem_Click);
            // 
            // unlinkUserToolStripMenuItem
            // 
            this.unlinkUserToolStripMenuItem.Enabled = false;
            this.unlinkUserToolStripMenuItem.Name = Strings.Decoder.Get(44996);
            this.unlinkUserToolStripMenuItem.Size = new System.Drawing.Size(377, 22);
            this.unlinkUserToolStripMenuItem.Text = Strings.Decoder.Get(45046);
            this.unlinkUserToolStripMenuItem.Click += new System.EventHandler(this.unlinkUserToolStripMenuItem_Click);
            // 
            // cmsTestNotification
            // 
            this.cmsTestNotification.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sendTestNotificationToolStripMenuItem});
            this.cmsTestNotification.Name = Strings.Decoder.Get(44572);
            this.cmsTestNotification.Size = new System.Drawing.Size(442, 26);
            // 
            // sendTestNotificationToolStripMenuItem
            // 
            this.sendTestNotificationToolStripMenuItem.Name = Strings.Decoder.Get(45162);
            this.sendTestNotificationToolStripMenuItem.Size = new System.Drawing.Size(441, 22);
            this.sendTestNotificationToolStripMenuItem.Text = Strings.Decoder.Get(45208);
            this.sendTestNotificationToolStripMenuItem.Click += new System.EventHandler(this.sendTestNotificationToolStripMenuItem_Click);
            // 
            // chkDemoMode
            // 
            this.chkDemoMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.chkDemoMode.AutoSize = true;
            this.chkDemoMode.Location = new System.Drawing.Point(720, 330);
            this.chkDemoMode.Name = Strings.Decoder.Get(45352);
            this.chkDemoMode.Size = new System.Drawing.Size(84, 17);
            this.chkDemoMode.TabIndex = 8;
            this.chkDemoMode.Text = Strings.Decoder.Get(45370);
            this.chkDemoMode.UseVisualStyleBackColor = true;
            this.chkDemoMode.Visible = false;
            this.chkDemoMode.CheckedChanged += new System.EventHandler(this.chkDemoMode_CheckedChanged);
            // 
            // cmsDemoMode
            // 
            this.cmsDemoMode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.demoDeleteToolStripMenuItem});
            this.cmsDemoMode.Name = Strings.Decoder.Get(45392);
            this.cmsDemoMode.Size = new System.Drawing.Size(255, 26);
            // 
            // demoDeleteToolStripMenuItem
            // 
            this.demoDeleteToolStripMenuItem.Name = Strings.Decoder.Get(45418);
            this.demoDeleteToolStripMenuItem.Size = new System.Drawing.Size(254, 22);
            this.demoDeleteToolStripMenuItem.Text = Strings.Decoder.Get(45484);
            this.demoDeleteToolStripMenuItem.Click += new System.EventHandler(this.demoDeleteToolStripMenuItem_Click);
            // 
            // ctlADSynchronizer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.chkDemoMode);
            this.Controls.Add(this.pnlLegend);
            this.Controls.Add(this.chkShowLegend);
            this.Controls.Add(this.scMain);
            this.Name = Strings.Decoder.Get(45552);
            this.Size = new System.Drawing.Size(808, 356);
            this.scMain.Panel1.ResumeLayout(false);
            this.scMain.Panel1.PerformLayout();
            this.scMain.Panel2.ResumeLayout(false);
            this.scMain.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scMain)).EndInit();
            this.scMain.ResumeLayout(false);
            this.pnlLegend.ResumeLayout(false);
            this.pnlLegend.PerformLayout();
            this.cmsGroups.ResumeLayout(false);
            this.cmsUsers.ResumeLayout(false);
            this.cmsTestNotification.ResumeLayout(false);
            this.cmsDemoMode.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
