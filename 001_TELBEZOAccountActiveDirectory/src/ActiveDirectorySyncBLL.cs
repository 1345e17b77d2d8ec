/*
 * Synchronizes an in-memory ADGroupsAndUsersDS dataset with Active Directory. It reads user and
 * group principals through ActiveDirectoryFunctions and
 * System.DirectoryServices.AccountManagement, and records results as ChangeStates flags on rows
 * (Added, Modified, DeletedFromAD, DeletedManually, DetectedAsDisabledInAD) instead of writing
 * anywhere itself. UpdateFromActiveDirectory first walks existing user rows, finding each in a
 * domain or the forest and refreshing it through CheckForChangesToUserRowFromAD. It then walks
 * group rows, refreshing each group and reconciling its recursive membership through SyncUserRow
 * and GroupUserLookup rows; AddAndUpdateGroupsAsNeeded does the group work for a caller-supplied
 * list of GroupPrincipal objects. Both runs share per-instance state (m_CancelSync,
 * m_ShouldAbortSync, _eventArgs, the parent window) that ShouldAbortSync reads to raise progress
 * events and confirm cancels, and each run resets that state in a finally block.
 */
using System;
using System.Data;
using System.DirectoryServices;
using System.Linq;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.DirectoryServices.AccountManagement;
using System.Security.Principal;
using System.Windows.Forms;

using TELBEZO.Util.EncryptionTools;
using TELBEZO.Util.ActiveDirectoryTools;
using TELBEZO.Util.LoggingTools;
using TELBEZO.Util.CommonDialogs;
using TELBEZO.Util.EmailTools;


namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// Synchronizes TELBEZO user and group records with Active Directory.
    /// </summary>
    public class ActiveDirectorySyncBLL
    {
        #region EVENT CODE

        /// <summary>
        /// The Resynch progress event handler.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        public delegate void ResynchProgressEventHandler(object sender, ResynchProgressEventArgs e);

        /// <summary>
        /// The Resynch progress event.
        /// </summary>
        public event ResynchProgressEventHandler ResynchProgressEvent;

        /// <summary>
        /// The fire resynch progress event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        internal void FireResynchProgressEvent(ResynchProgressEventArgs e)
        {
            // Raises ResynchProgressEvent only when a handler is attached; with none, the call
            // does nothing. ShouldAbortSync always passes the same shared _eventArgs instance, so
            // a handler sees the latest messages and percentages on it and requests a cancel by
            // setting Cancel on that object rather than on a copy.
            if (this.ResynchProgressEvent != null)
            {
                this.ResynchProgressEvent(this, e);
            }
        }

        /// <summary>
        /// The Resynch completed event handler.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        public delegate void ResynchCompletedEventHandler(object sender, ResynchCompletedEventArgs e);

        /// <summary>
        /// The Resynch completed event.
        /// </summary>
        public event ResynchCompletedEventHandler ResynchCompletedEvent;

        /// <summary>
        /// The fire resynch completed event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        internal void FireResynchCompletedEvent(ResynchCompletedEventArgs e)
        {
            // Raised from the finally blocks of UpdateFromActiveDirectory and
            // AddAndUpdateGroupsAsNeeded on every exit, and also from ShouldAbortSync with
            // ResynchCanceled set once a cancel is confirmed. A confirmed cancel during either run
            // therefore reaches handlers twice: once flagged as cancelled, and again, unflagged,
            // when the run unwinds through its finally block.
            if (this.ResynchCompletedEvent != null)
            {
                this.ResynchCompletedEvent(this, e);
            }
        }

        #endregion



        #region MEMBER VARIABLES

        /// <summary>
        /// The win forms progress dialog parent window.
        /// </summary>
        internal IWin32Window WinFormsProgressDialogParentWindow;

        /// <summary>
        /// The m_ cancel sync.
        /// </summary>
        private bool m_CancelSync;

        /// <summary>
        /// The _event args.
        /// </summary>
        private ResynchProgressEventArgs _eventArgs;

        /// <summary>
        /// The _last progress update percentage.
        /// </summary>
        private int _lastProgressUpdatePercentage;

        /// <summary>
        /// The m_ should abort sync.
        /// </summary>
        internal bool m_ShouldAbortSync;

        /// <summary>
        /// The m_ sync settings.
        /// </summary>
        private ActiveDirectorySyncSettings m_SyncSettings;

        /// <summary>
        /// The m_ ad functions.
        /// </summary>
        private ActiveDirectoryFunctions m_ADFunctions;

        #endregion



        #region CONSTRUCTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectorySyncBLL"/> class.
        /// </summary>
        /// <param name="authorizationKey">
        /// The authorization key.
        /// </param>
        /// <param name="synchSettings">
        /// The synch settings.
        /// </param>
        public ActiveDirectorySyncBLL(string authorizationKey, ActiveDirectorySyncSettings synchSettings)
        {
            // The authorization key is validated before any settings or directory helper is
            // created, so construction with a key Common rejects stops before m_SyncSettings or
            // m_ADFunctions is assigned.
            Common.ValidateAuthorizationKey(authorizationKey);

            this.m_SyncSettings = synchSettings;
            // A null settings argument falls back to a default ActiveDirectorySyncSettings
            // instance, so m_SyncSettings is never null after construction and the many later
            // reads of ShowProgressDialogs, SearchAllDomainsInCurrentForest, LogDetailLevel and
            // the auto-link and auto-disable switches need no null checks.
            if (this.m_SyncSettings == null)
            {
                this.m_SyncSettings = new ActiveDirectorySyncSettings();
            }

            // One ActiveDirectoryFunctions helper is built per instance and reused by every method
            // here for domain-controller checks, lookups by SID, SAM account name, email or
            // display name, domain SIDs, directory entries and email address lists.
            this.m_ADFunctions = new ActiveDirectoryFunctions(Common.GetActiveDirectoryFunctionsSettings());
        }

        #endregion



        #region ACTIVE DIRECTORY UPDATES

        /// <summary>
        /// The update from active directory.
        /// </summary>
        /// <param name="adGroupsAndUsersDS">
        /// The ad groups and users ds.
        /// </param>
        /// <param name="userLogger">
        /// The user logger.
        /// </param>
        /// <param name="userCanceled">
        /// The user canceled.
        /// </param>
        /// <param name="anyChangesMade">
        /// The any changes made.
        /// </param>
        /// <param name="throwExceptions">
        /// The throw exceptions.
        /// </param>
        /// <param name="acceptChangesFirst">
        /// The accept changes first.
        /// </param>
        /// <param name="winFormsProgressDialogParentWindow">
        /// The win forms progress dialog parent window.
        /// </param>
        /// <param name="forest">
        /// The forest.
        /// </param>
        /// <param name="debugLogger">
        /// The debug logger.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public void UpdateFromActiveDirectory(
            ADGroupsAndUsersDS adGroupsAndUsersDS,
            EventLoggingDSFunctions userLogger,
            out bool userCanceled, out bool anyChangesMade,
            bool throwExceptions = true,
            bool acceptChangesFirst = true,
            IWin32Window winFormsProgressDialogParentWindow = null,
            Forest forest = null,
            EventLoggingDSFunctions debugLogger = null)
        {
            string callingMethodName = "UpdateFromActiveDirectory";
            string statusMessage;
            // These two locals are shared by every lookup in both passes below. The find methods
            // assign them through out or ref parameters, so after each call they hold that call's
            // results, and the membership check in the group pass passes them by ref again and may
            // overwrite them.
            string newADSystemIDFound = null;
            DirectoryEntry foundUserDirectoryEntry = null;

            // The outer try only writes an early-termination line to the debug log and rethrows.
            // It catches what escapes the inner handling: the null dataset check, an exception the
            // inner catch rethrows when throwExceptions is true, and anything thrown from the
            // inner finally block.
            try
            {
                statusMessage = null;
                Common.WriteToLog(SeverityLevel.Informational, callingMethodName.ToUpperInvariant() + " BEGIN", callingMethodName, debugLogger);

                // C# requires out parameters to be assigned before any return, and the early exits
                // below (unreachable forest, cancel at the first progress check) leave before any
                // row work, so both flags are set to false at the very start.
                anyChangesMade = false;
                userCanceled = false;
                // Per-run state is reset first. m_ShouldAbortSync stays true after a confirmed
                // cancel, and ShouldAbortSync returns true whenever it is set and progress is on,
                // so without this reset a later run with a progress dialog would stop at its very
                // first progress check.
                this._lastProgressUpdatePercentage = 0;
                this.m_ShouldAbortSync = false;

                // The null check sits inside the outer try, so a null dataset is logged to the
                // debug log as an early termination and then rethrown to the caller as
                // ArgumentNullException.
                if (adGroupsAndUsersDS == null)
                {
                    throw new ArgumentNullException("adGroupsAndUsersDS");
                }

                System.Exception exceptionFound = null;

                statusMessage = string.Format("Verifying the Active Directory forest and domains can be reached on the network.", new object[0]);
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                // Reachability is checked before the dataset is touched. When no domain controller
                // answers, the method logs to both loggers and returns with both out flags false
                // and every row unchanged; exceptionFound tells a silent miss (null, generic
                // message) from a specific network error whose message is included in the log
                // text.
                if (!m_ADFunctions.IsAnyDomainControllerAlive(ref exceptionFound, null))
                {
                    if (exceptionFound == null)
                    {
                        statusMessage = "Could not locate any domain controllers for any domain in the current Active Directory forest. The current Windows user is not able to find any Active Directory domain controllers or Global Catalog controllers.";
                    }
                    else
                    {
                        statusMessage = string.Format(
                            "The current Active Directory forest in which this computer exists could not be found on the network. The specific error returned was:\r\n{0}\r\n\r\n" +
                            "This is usually a network-related issue, for example: the current environment is set up to use Active Directory Domain Services over a Virtual Private Network (VPN), and for whatever reason, the VPN connection is unavailable. Or the Active Directory forest and its domains are not available at this physical location.",
                            exceptionFound.Message);
                    }

                    Common.WriteToLog(SeverityLevel.Error, statusMessage, callingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, callingMethodName, debugLogger);
                    Common.WriteToLog(SeverityLevel.Informational, callingMethodName.ToUpperInvariant() + " END", callingMethodName, debugLogger);
                    return;
                }

                // Loop through the active directory and add any new entries found
                try
                {
                    Common.WriteToLog(SeverityLevel.Informational, @"ABOUT TO LOOP THROUGH AND SYNCH ACTIVE DIRECTORY...", callingMethodName, debugLogger);

                    // Forest.GetCurrentForest and Domain.GetCurrentDomain query the directory here
                    // only to log the current forest and domain names; if either cannot be
                    // resolved it throws, and the catch below handles it like any other sync
                    // failure.
                    statusMessage = string.Format("CURRENT ACTIVE DIRECTORY FOREST GUID: {0}", Forest.GetCurrentForest().Name);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);

                    statusMessage = string.Format("CURRENT ACTIVE DIRECTORY DOMAIN GUID: {0}", Domain.GetCurrentDomain().Name);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);

                    // With acceptChangesFirst, pending edits in the whole dataset are committed
                    // before syncing: every RowState becomes Unchanged and rows already marked
                    // Deleted are removed from their tables. RowState after the run then shows
                    // only what this run changed.
                    if (acceptChangesFirst)
                    {
                        adGroupsAndUsersDS.AcceptChanges();
                    }

                    // m_CancelSync starts false and is switched on only when a progress dialog is
                    // shown. ShouldAbortSync returns false at once while it is off, so without a
                    // dialog no progress events fire and the run cannot be cancelled from the UI.
                    this.WinFormsProgressDialogParentWindow = winFormsProgressDialogParentWindow;
                    this.m_CancelSync = false;

                    if (this.m_SyncSettings.ShowProgressDialogs)
                    {
                        Common.WriteToLog(SeverityLevel.Informational, @"VERBOSE SYNC LOGGING: INSTANTIATED PROGRESS_FORM AND ABOUT TO SHOW PROGRESS_FORM...", callingMethodName, debugLogger);
                        // _eventArgs must exist before m_CancelSync is turned on, because once it
                        // is on ShouldAbortSync writes messages and percentages into _eventArgs on
                        // every call.
                        this._eventArgs = new ResynchProgressEventArgs();
                        this.m_CancelSync = true;
                        // The progress form is handed this object and shown modelessly with Show,
                        // so this method continues on the same thread while the form is open. Both
                        // status texts start at "Step 1 of 3" and both bars at 0.
                        var progressForm = new frmProgress(this, true, null);
                        progressForm.Text = "Active Directory Synchronization - Progress";
                        progressForm.UpperStatusStripStatusText.Text = "Step 1 of 3";
                        progressForm.LowerStatusStripStatusText.Text = "Step 1 of 3";
                        progressForm.UpperStatusStripProgressBar.Value = 0;
                        progressForm.LowerStatusStripProgressBar.Value = 0;
                        Common.WriteToLog(SeverityLevel.Informational, @"VERBOSE SYNC LOGGING: DONE INSTANTIATING PROGRESS_FORM.", callingMethodName, debugLogger);
                        progressForm.Show(winFormsProgressDialogParentWindow);
                    }

                    // First progress check, before any row is touched. A cancel confirmed here
                    // returns with userCanceled true and the dataset exactly as it was after the
                    // optional AcceptChanges.
                    if (this.ShouldAbortSync("Step 1 of 3", 0, "Step 1 of 3", 0))
                    {
                        userCanceled = true;
                        Common.WriteToLog(SeverityLevel.Warning, "The user chose to cancel this operation.", callingMethodName, debugLogger);
                        Common.WriteToLog(SeverityLevel.Informational, callingMethodName.ToUpperInvariant() + " END", callingMethodName, debugLogger);
                        return;
                    }

                    Common.WriteToLog(SeverityLevel.Informational, @"ABOUT TO LOOP THROUGH AND SYNCHRONIZE NEW USER ACCOUNTS FOUND VIA ACTIVE DIRECTORY...", callingMethodName, debugLogger);

                    Domain foundInDomain = null;

                    // Every AlreadyUpdated flag is cleared before the user pass. The pass sets the
                    // flag on each row it handles in its default branch, and SyncUserRow returns a
                    // flagged row without rereading AD, so group membership processing does not
                    // refresh those users a second time. The finally block clears the flags again.
                    foreach (ADGroupsAndUsersDS.TELBEZOUserRow userRow in adGroupsAndUsersDS.TELBEZOUser)
                    {
                        userRow.AlreadyUpdated = false;
                    }

                    // Counts are read once before the loops. The percentage variables are nullable
                    // because ShouldAbortSync treats a null percentage as "leave that bar as it
                    // is"; here both start at 0 and individualPercentageComplete stays 0 for the
                    // whole user pass.
                    int userRowCount = adGroupsAndUsersDS.TELBEZOUser.Count;
                    int groupRowCount = adGroupsAndUsersDS.CTCADGroup.Count;
                    int? overallPercentageComplete = 0;
                    int? individualPercentageComplete = 0;

                    string winFormsMessage = string.Empty;
                    int userRowCounter = 0;
                    int groupRowCounter = 0;

                    Common.WriteToLog(SeverityLevel.Informational, @"CHECKING FOR RECORD CHANGES OR DELETIONS...", callingMethodName, debugLogger);

                    // Pass one covers every existing user row. Deleted or detached rows are
                    // skipped, but they still advance the counter, so the overall percentage keeps
                    // pace with the table position and reaches 100 on the last row.
                    foreach (ADGroupsAndUsersDS.TELBEZOUserRow userRow in adGroupsAndUsersDS.TELBEZOUser)
                    {
                        userRowCounter++;
                        // Example: with 8 user rows the third gives (3 / 8) * 100 = 37.5,
                        // truncated by the int cast to 37. Decimal division is used because
                        // integer division would give 0 until the last row. With an empty table
                        // the loop body never runs, so the zero count is never used as a divisor.
                        overallPercentageComplete = (int)(((decimal)userRowCounter / (decimal)userRowCount) * 100);

                        if ((userRow.RowState == System.Data.DataRowState.Deleted) || (userRow.RowState == System.Data.DataRowState.Detached))
                        {
                        }
                        else
                        {
                            winFormsMessage = string.Format(@"User {0} of {1} ({2})", userRowCounter, userRowCount, userRow.DisplayName);
                            Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);

                            // Only the upper line and bar change during this pass: the lower
                            // message is null, so the lower text keeps its last value, and the
                            // lower percentage passed is the unchanged 0.
                            if (this.ShouldAbortSync(winFormsMessage, overallPercentageComplete, null, individualPercentageComplete))
                            {
                                userCanceled = true;
                                Common.WriteToLog(SeverityLevel.Warning, "The user chose to cancel this operation.", callingMethodName, debugLogger);
                                Common.WriteToLog(SeverityLevel.Informational, callingMethodName.ToUpperInvariant() + " END", callingMethodName, debugLogger);
                                return;
                            }

                            // Rows whose ChangeStatesEnum equals DeletedManually are logged and
                            // left untouched, and they are not flagged AlreadyUpdated. The switch
                            // compares the whole value, so a row with DeletedManually combined
                            // with other bits goes to the default branch instead.
                            switch (userRow.ChangeStatesEnum)
                            {
                                case ChangeStates.DeletedManually:
                                    winFormsMessage = string.Format("The user \"{0}\" with email address \"{1}\" was marked as manually deleted by a TELBEZO administrator and therefore will not be updated from Active Directory.", userRow.DisplayName, userRow.EmailAddress);
                                    Common.WriteToLog(SeverityLevel.Warning, winFormsMessage, callingMethodName, userLogger);
                                    Common.WriteToLog(SeverityLevel.Warning, winFormsMessage, callingMethodName, debugLogger);
                                    break;
                                default:
                                    // AD-linked rows are looked up by their stored SAM account
                                    // name and SID, and unlinked rows by email. An unlinked row is
                                    // only searched for when
                                    // AutoLinkTELBEZOAccountsToUnlinkedADUsers is on; otherwise it
                                    // is just logged and flagged as processed.
                                    if (userRow.IsActiveDirectoryLinked)
                                    {
                                        winFormsMessage = string.Format("User: {0} <{1}>", userRow.DisplayName, userRow.EmailAddress);
                                        Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                                        UserPrincipal adUser = null;
                                        // SearchAllDomainsInCurrentForest selects either a
                                        // forest-wide search, passing the caller's forest, which
                                        // may be null, or a search of the current domain only.
                                        // Both fill newADSystemIDFound, the DirectoryEntry and the
                                        // domain where the user matched through out parameters.
                                        if (this.m_SyncSettings.SearchAllDomainsInCurrentForest)
                                        {
                                            winFormsMessage = string.Format("ABOUT TO FIND USER: {0} <{1}>", userRow.DisplayName, userRow.EmailAddress);
                                            Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                                            adUser = this.FindUserInActiveDirectoryForest(userRow, out newADSystemIDFound, out foundUserDirectoryEntry, out foundInDomain, forest, this.m_SyncSettings.SearchADUsingStrictChecking, debugLogger);
                                        }
                                        else
                                        {
                                            winFormsMessage = string.Format(@"FINDING USER: ""{0}"" <{1}> IN: {2}", userRow.DisplayName, userRow.EmailAddress, Domain.GetCurrentDomain().Name);
                                            Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                                            adUser = this.FindUserInActiveDirectoryDomain(userRow, out newADSystemIDFound, out foundUserDirectoryEntry, out foundInDomain, Domain.GetCurrentDomain(), this.m_SyncSettings.SearchADUsingStrictChecking, debugLogger);
                                        }

                                        // No AD user matched. With
                                        // AutoDisableTELBEZOUserWhenADUserIsDeleted on,
                                        // ChangeStatesEnum is assigned DeletedFromAD, which
                                        // replaces every other flag on the row rather than adding
                                        // to them, and anyChangesMade is set; otherwise the miss
                                        // is only logged.
                                        if (adUser == null)
                                        {
                                            if (this.m_SyncSettings.AutoDisableTELBEZOUserWhenADUserIsDeleted)
                                            {
                                                winFormsMessage = string.Format("The user \"{0}\" with email address \"{1}\" was deleted from AD and will also be deleted from TELBEZO.", userRow.DisplayName, userRow.EmailAddress);
                                                Common.WriteToLog(SeverityLevel.Warning, winFormsMessage, callingMethodName, userLogger);
                                                Common.WriteToLog(SeverityLevel.Warning, winFormsMessage, callingMethodName, debugLogger);
                                                userRow.ChangeStatesEnum = ChangeStates.DeletedFromAD;
                                                anyChangesMade = true;
                                            }
                                            else
                                            {
                                                winFormsMessage = string.Format("The user \"{0}\" with email address \"{1}\" was deleted or disabled in Active Directory.", userRow.DisplayName, userRow.EmailAddress);
                                                Common.WriteToLog(SeverityLevel.Warning, winFormsMessage, callingMethodName, userLogger);
                                                Common.WriteToLog(SeverityLevel.Warning, winFormsMessage, callingMethodName, debugLogger);
                                            }

                                            // The three AD identifier columns are nulled whether
                                            // or not the row was marked DeletedFromAD, while
                                            // anyChangesMade is set only in the auto-delete case,
                                            // so callers relying on that flag alone will not see
                                            // this change.
                                            userRow.SetADSystemIDNull();
                                            userRow.SetADSamAccountNameNull();
                                            userRow.SetADDomainSystemIDNull();
                                        }
                                        else
                                        {
                                            // A non-empty newADSystemIDFound means the lookup
                                            // reported a SID to store: a replacement found through
                                            // SAM account name and SID, or the SID of a principal
                                            // matched by email. The SID and the SID of the domain
                                            // it was found in are written, and Modified is OR-ed
                                            // in so earlier bits such as Added survive.
                                            if (!string.IsNullOrWhiteSpace(newADSystemIDFound))
                                            {
                                                // The placeholder text only appears in the log
                                                // message when no domain was reported for the match.
                                                string systemDomainName = "--DOMAIN NAME NOT FOUND--";
                                                if (foundInDomain != null)
                                                {
                                                    systemDomainName = foundInDomain.Name;
                                                }

                                                winFormsMessage = string.Format(@"The user ""{0}"" with email address ""{1}"" was found, and the Active Directory SID has been updated. The user was found in the following domain: {2} and listed with SID: ""{3}"".", new object[] { userRow.DisplayName, userRow.EmailAddress, systemDomainName, newADSystemIDFound });
                                                Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, userLogger);
                                                Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                                                userRow.ADSystemID = newADSystemIDFound;

                                                winFormsMessage = string.Format("ABOUT TO GET SID FOR DOMAIN: {0}", foundInDomain.Name);
                                                Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                                                // GetDomainSystemID returns the domain's
                                                // SecurityIdentifier; its string form is stored as
                                                // ADDomainSystemID next to the user's own SID, and
                                                // FindUserInActiveDirectoryForest later uses it
                                                // through GetDomainBySID to pick the first domain to
                                                // search.
                                                userRow.ADDomainSystemID = m_ADFunctions.GetDomainSystemID(foundInDomain).ToString();

                                                userRow.ChangeState |= (int)ChangeStates.Modified;
                                                anyChangesMade = true;
                                            }

                                            // The refresh compares SAM account name, SID, domain
                                            // SID, description, first and last name, email and
                                            // disabled state against AD, and sets anyChangesMade
                                            // through the ref parameter only when it changes a
                                            // field.
                                            this.CheckForChangesToUserRowFromAD(userRow, adUser, userLogger, ref anyChangesMade, foundInDomain, debugLogger);
                                        }
                                    }
                                    else
                                    {
                                        winFormsMessage = string.Format("User: {0} <{1}>, has not been found in Active Directory.", userRow.DisplayName, userRow.EmailAddress);
                                        Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);

                                        // Auto-linking repeats the same domain or forest choice
                                        // for an unlinked row. For a row that is not AD-linked,
                                        // FindUserInActiveDirectoryDomain searches by email
                                        // address only, so a match means some AD user carries the
                                        // row's address.
                                        if (this.m_SyncSettings.AutoLinkTELBEZOAccountsToUnlinkedADUsers)
                                        {
                                            winFormsMessage = string.Format("The user \"{0}\" with email address \"{1}\" was not AD-linked, and is being searched for again to see if it exists and is eligible for AD-linking.", userRow.DisplayName, userRow.EmailAddress);
                                            Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                                            UserPrincipal adUser = null;
                                            if (this.m_SyncSettings.SearchAllDomainsInCurrentForest)
                                            {
                                                winFormsMessage = string.Format("ABOUT TO FIND USER: {0} <{1}>", userRow.DisplayName, userRow.EmailAddress);
                                                Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                                                adUser = this.FindUserInActiveDirectoryForest(userRow, out newADSystemIDFound, out foundUserDirectoryEntry, out foundInDomain, forest, this.m_SyncSettings.SearchADUsingStrictChecking, debugLogger);
                                            }
                                            else
                                            {
                                                winFormsMessage = string.Format(@"FINDING USER: ""{0}"" <{1}> IN: {2}", userRow.DisplayName, userRow.EmailAddress, Domain.GetCurrentDomain().Name);
                                                Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                                                adUser = this.FindUserInActiveDirectoryDomain(userRow, out newADSystemIDFound, out foundUserDirectoryEntry, out foundInDomain, Domain.GetCurrentDomain(), this.m_SyncSettings.SearchADUsingStrictChecking, debugLogger);
                                            }

                                            if (adUser != null)
                                            {
                                                winFormsMessage = string.Format("The user \"{0}\" with email address \"{1}\" was found on the search and is now being linked back to AD.", userRow.DisplayName, userRow.EmailAddress);
                                                Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                                                // The row is refreshed only when a SID was read from
                                                // the matched principal. This path calls
                                                // CheckForChangesToUserRowFromAD directly, which
                                                // fills the null SAM account name, SID and domain
                                                // SID columns; it does not go through
                                                // LinkADUserToUserRow, so that method's
                                                // TELBEZO-disabled and email-ownership checks are
                                                // not applied here.
                                                if (!string.IsNullOrWhiteSpace(newADSystemIDFound))
                                                {
                                                    this.CheckForChangesToUserRowFromAD(userRow, adUser, userLogger, ref anyChangesMade, foundInDomain, debugLogger);
                                                }
                                            }
                                            else
                                            {
                                                winFormsMessage = string.Format("The user \"{0}\" with email address \"{1}\" was NOT found on the search and will not be linked back to AD.", userRow.DisplayName, userRow.EmailAddress);
                                                Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                                            }
                                        }
                                    }

                                    // Set for every row reaching the default branch, whether it
                                    // was found, missed or left unlinked, so later SyncUserRow
                                    // calls that match the row by SID return it without refreshing
                                    // it again during this run.
                                    userRow.AlreadyUpdated = true;
                                    break;
                            }
                        }
                    }

                    // After the user pass the overall bar is fixed at 100 and stays there; the
                    // group pass drives only the lower line and bar.
                    overallPercentageComplete = 100;
                    winFormsMessage = "Checking for record changes or deletions...";
                    Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);

                    if (this.ShouldAbortSync(winFormsMessage, overallPercentageComplete, null, individualPercentageComplete))
                    {
                        userCanceled = true;
                        Common.WriteToLog(SeverityLevel.Warning, "The user chose to cancel this operation.", callingMethodName, debugLogger);
                        Common.WriteToLog(SeverityLevel.Informational, callingMethodName.ToUpperInvariant() + " END", callingMethodName, debugLogger);
                        return;
                    }

                    winFormsMessage = @"FINISHED SYNCHRONIZING USER ACCOUNTS.";
                    Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);

                    // Pass two covers every group row. Each group is located in AD; a missing
                    // group and its live membership rows are marked DeletedFromAD, while a found
                    // group is refreshed and its recursive AD membership reconciled against its
                    // GroupUserLookup rows in both directions.
                    foreach (ADGroupsAndUsersDS.CTCADGroupRow groupRow in adGroupsAndUsersDS.CTCADGroup)
                    {
                        groupRowCounter++;
                        // Example: with 4 group rows the first gives (1 / 4) * 100 = 25 and the
                        // last 100. individualPercentageComplete is reused from the user pass,
                        // where it stayed 0. An empty group table never enters the loop, so the
                        // zero count is never divided by.
                        individualPercentageComplete = (int)(((decimal)groupRowCounter / (decimal)groupRowCount) * 100);

                        if ((groupRow.RowState == System.Data.DataRowState.Deleted) || (groupRow.RowState == System.Data.DataRowState.Detached))
                        {
                        }
                        else
                        {
                            winFormsMessage = string.Format(@"Security Group {0} of {1} ({2})", groupRowCounter, groupRowCount, groupRow.DisplayName);
                            // The upper message is null here, so the upper line keeps the text
                            // from the end of the user pass while the group counter text goes to
                            // the lower line.
                            if (this.ShouldAbortSync(null, overallPercentageComplete, winFormsMessage, individualPercentageComplete))
                            {
                                userCanceled = true;
                                Common.WriteToLog(SeverityLevel.Warning, "The user chose to cancel this operation.", callingMethodName, debugLogger);
                                Common.WriteToLog(SeverityLevel.Informational, callingMethodName.ToUpperInvariant() + " END", callingMethodName, debugLogger);
                                return;
                            }

                            switch (groupRow.ChangeStatesEnum)
                            {
                                case ChangeStates.DeletedManually:
                                    winFormsMessage = string.Format("The group \"{0}\" was marked as manually deleted by a TELBEZO administrator and therefore will not be updated from Active Directory.", groupRow.DisplayName);
                                    Common.WriteToLog(SeverityLevel.Warning, winFormsMessage, callingMethodName, userLogger);
                                    Common.WriteToLog(SeverityLevel.Warning, winFormsMessage, callingMethodName, debugLogger);
                                    break;
                                default:
                                    GroupPrincipal adGroup = null;
                                    // The forest-wide group search is given
                                    // Forest.GetCurrentForest() rather than the method's forest
                                    // parameter. It starts in the domain whose SID equals the
                                    // row's ADDomainSystemID and then tries every other domain in
                                    // that forest.
                                    if (this.m_SyncSettings.SearchAllDomainsInCurrentForest)
                                    {
                                        adGroup = this.FindGroupInActiveDirectoryForest(groupRow, userLogger, out foundInDomain, Forest.GetCurrentForest(), debugLogger);
                                    }
                                    else
                                    {
                                        adGroup = this.FindGroupInActiveDirectoryDomain(groupRow, userLogger, out foundInDomain, Domain.GetCurrentDomain(), debugLogger);
                                    }

                                    // Group not found. The group row and every lookup row that is
                                    // not deleted or detached are assigned DeletedFromAD,
                                    // replacing their other flags. The linked user rows themselves
                                    // are not changed, and anyChangesMade is set.
                                    if (adGroup == null)
                                    {
                                        winFormsMessage = string.Format("The group \"{0}\" could not be located in Active Directory and therefore will be marked as deleted from Active Directory.", groupRow.DisplayName);
                                        Common.WriteToLog(SeverityLevel.Warning, winFormsMessage, callingMethodName, userLogger);
                                        Common.WriteToLog(SeverityLevel.Warning, winFormsMessage, callingMethodName, debugLogger);
                                        groupRow.ChangeStatesEnum = ChangeStates.DeletedFromAD;

                                        foreach (ADGroupsAndUsersDS.GroupUserLookupRow thisLookupRow in groupRow.GetGroupUserLookupRows())
                                        {
                                            if ((thisLookupRow.RowState == System.Data.DataRowState.Deleted) || (thisLookupRow.RowState == System.Data.DataRowState.Detached))
                                            {
                                            }
                                            else
                                            {
                                                thisLookupRow.ChangeStatesEnum = ChangeStates.DeletedFromAD;
                                            }
                                        }

                                        anyChangesMade = true;
                                    }
                                    else
                                    {
                                        winFormsMessage = string.Format(@"ABOUT TO SYNCHRONIZE GROUP: {0}.", groupRow.DisplayName);
                                        // With LogDetailLevel.High the user log also receives this
                                        // routine message; the debug log receives it at every
                                        // detail level.
                                        if (this.m_SyncSettings.LogDetailLevel == LogDetailLevel.High)
                                        {
                                            Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, userLogger);
                                        }

                                        Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);

                                        winFormsMessage = string.Format("ABOUT TO SYNCHRONIZE GROUP: {0} ({1}).", groupRow.DisplayName, adGroup.Name);
                                        Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);

                                        // foundInDomain is the domain in which the find call
                                        // matched the group, so CheckForChangesToGroupRowFromAD
                                        // can use it instead of resolving the domain again through
                                        // GetDomainForPrincipal.
                                        this.CheckForChangesToGroupRowFromAD(groupRow, adGroup, userLogger, ref anyChangesMade, foundInDomain, debugLogger);

                                        winFormsMessage = string.Format("ABOUT TO GET MEMBERS FROM AD GROUP: {0}", adGroup.Name);
                                        Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                                        // recursive: true returns members of nested groups as
                                        // well, as one flat result. The same result object is used
                                        // three times below: counted for the log, filtered to user
                                        // principals, and checked with Contains for the
                                        // removed-member test.
                                        PrincipalSearchResult<Principal> membersInAD = adGroup.GetMembers(recursive: true);
                                        winFormsMessage = string.Format("DONE GETTING MEMBERS FROM AD GROUP: {0}; {1} MEMBERS FOUND.", adGroup.Name, membersInAD.Count().ToString());
                                        Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);

                                        winFormsMessage = string.Format("ABOUT TO SYNCHRONIZE (CASTING) USERS FROM AD GROUP: {0}...", groupRow.DisplayName);
                                        if (this.m_SyncSettings.LogDetailLevel == LogDetailLevel.High)
                                        {
                                            Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, userLogger);
                                        }

                                        Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);

                                        // Only members that are UserPrincipal objects are
                                        // synchronized. Other members, such as computers, are
                                        // skipped.
                                        foreach (UserPrincipal adUser in membersInAD.OfType<UserPrincipal>())
                                        {
                                            bool userRowAlreadyExisted = false;
                                            // SyncUserRow returns an existing row matched by SID,
                                            // a row matched by email when auto-linking is on, or a
                                            // new Added row. It returns null for a principal
                                            // without an email address, or for an email match
                                            // while auto-linking is off; such members get no link.
                                            // userRowAlreadyExisted is not read here.
                                            ADGroupsAndUsersDS.TELBEZOUserRow userRow = this.SyncUserRow(adGroupsAndUsersDS, adUser, null, userLogger, ref anyChangesMade, out userRowAlreadyExisted, debugLogger);
                                            if (userRow != null)
                                            {
                                                bool alreadyLinked = false;
                                                // Linear scan of this group's lookup rows, comparing
                                                // user rows by reference, so an existing link is not
                                                // added a second time for the same user.
                                                foreach (ADGroupsAndUsersDS.GroupUserLookupRow existingLookupRow in groupRow.GetGroupUserLookupRows())
                                                {
                                                    if (existingLookupRow.TELBEZOUserRow == userRow)
                                                    {
                                                        alreadyLinked = true;
                                                        break;
                                                    }
                                                }

                                                if (!alreadyLinked)
                                                {
                                                    // New links carry ChangeStates.Added; each one is
                                                    // logged as a notice to both loggers and sets
                                                    // anyChangesMade.
                                                    adGroupsAndUsersDS.GroupUserLookup.AddGroupUserLookupRow(groupRow, userRow, (int)ChangeStates.Added);
                                                    winFormsMessage = string.Format("The user ({0}) was linked successfully with the group: ({1}).", userRow.EmailAddress, groupRow.DisplayName);
                                                    Common.WriteToLog(SeverityLevel.Notice, winFormsMessage, callingMethodName, userLogger);
                                                    Common.WriteToLog(SeverityLevel.Notice, winFormsMessage, callingMethodName, debugLogger);
                                                    anyChangesMade = true;
                                                }
                                            }
                                        }

                                        // Reverse check over this group's links to AD-linked
                                        // users: the user is found again in the forest by SAM
                                        // account name and SID, falling back to email, and the
                                        // link is flagged DeletedFromAD only when that user is
                                        // found but is not in membersInAD. A user that cannot be
                                        // found at all leaves its link unchanged.
                                        foreach (ADGroupsAndUsersDS.GroupUserLookupRow lookupRow in groupRow.GetGroupUserLookupRows())
                                        {
                                            if (lookupRow.TELBEZOUserRow.IsActiveDirectoryLinked)
                                            {
                                                winFormsMessage = string.Format("IsActiveDirectoryLinked == true FOR LINKED USER: \"{0} <{1}>\". ABOUT TO SEARCH AD FOR LINKED USER...", lookupRow.TELBEZOUserRow.ADSamAccountName, lookupRow.TELBEZOUserRow.ADSystemID, groupRow.DisplayName);
                                                Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);

                                                // The shared newADSystemIDFound,
                                                // foundUserDirectoryEntry and foundInDomain are
                                                // passed by ref here, so these calls can overwrite
                                                // them; foundInDomain is not read again for this
                                                // group, and the next group's find call assigns it
                                                // afresh.
                                                UserPrincipal foundLinkedUserPrincipal = this.m_ADFunctions.FindUserInForest(lookupRow.TELBEZOUserRow.ADSamAccountName, lookupRow.TELBEZOUserRow.ADSystemID, ref newADSystemIDFound, ref foundUserDirectoryEntry, ref foundInDomain, null);
                                                if (foundLinkedUserPrincipal == null)
                                                {
                                                    winFormsMessage = string.Format("THIS LINKED USER COULD NOT BE FOUND USING SID NOR SAM ACCOUNT NAME FOR USER: \"{0} <{1}>\". ABOUT TO SEARCH AD FOR LINKED USER USING EMAIL ADDRESS...", lookupRow.TELBEZOUserRow.EmailAddress, groupRow.DisplayName);
                                                    Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                                                    foundLinkedUserPrincipal = this.m_ADFunctions.FindUserInForestByEmailAddress(lookupRow.TELBEZOUserRow.EmailAddress, ref foundUserDirectoryEntry, ref foundInDomain, null);
                                                }

                                                if ((foundLinkedUserPrincipal != null) && (!membersInAD.Contains(foundLinkedUserPrincipal)))
                                                {
                                                    winFormsMessage = string.Format("THIS LINKED USER COULD NOT BE FOUND USING EMAIL ADDRESS FOR USER: \"{0} <{1}>\". THIS USER WILL BE MARKED FOR DELETION IN TELBEZO.", lookupRow.TELBEZOUserRow.EmailAddress, groupRow.DisplayName);
                                                    Common.WriteToLog(SeverityLevel.Warning, winFormsMessage, callingMethodName, userLogger);
                                                    Common.WriteToLog(SeverityLevel.Warning, winFormsMessage, callingMethodName, debugLogger);
                                                    // The flag is OR-ed in, so a link added earlier in
                                                    // this run keeps its Added bit alongside
                                                    // DeletedFromAD.
                                                    lookupRow.ChangeStatesEnum = lookupRow.ChangeStatesEnum | ChangeStates.DeletedFromAD;
                                                    anyChangesMade = true;
                                                }
                                            }
                                        }
                                    }

                                    break;
                            }
                        }
                    }

                    winFormsMessage = @"FINISHED SYNCHRONIZING GROUP RECORDS.";
                    Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, callingMethodName, debugLogger);
                }
                catch (System.Exception ex)
                {
                    // Any failure in either pass lands here: it is logged to both loggers, and
                    // marks already made on rows stay in the dataset whether or not the exception
                    // is rethrown.
                    statusMessage = string.Format("THE FOLLOWING ERROR WAS ENCOUNTERED WHEN SYNCHRONIZING {0}: {1}", callingMethodName, ex.Message);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, callingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, callingMethodName, debugLogger);

                    if (throwExceptions)
                    {
                        // Rethrown only when throwExceptions is true, in which case the outer
                        // catch logs it once more to the debug log and passes it on; otherwise it
                        // is swallowed and the caller sees only the out flags.
                        throw ex;
                    }
                }
                finally
                {
                    // The finally runs on every exit from the inner try, cancels included, so the
                    // END line is written here and written again after the block when the run
                    // completes normally.
                    Common.WriteToLog(SeverityLevel.Informational, callingMethodName.ToUpperInvariant() + " END", callingMethodName, debugLogger);

                    var completedArgs = new ResynchCompletedEventArgs();
                    // The completed event is raised on success, cancel and failure alike.
                    // ResynchCanceled keeps its default on this instance; only the event raised by
                    // ShouldAbortSync after a confirmed cancel carries the cancel flag.
                    this.FireResynchCompletedEvent(completedArgs);

                    // Run state is cleared so that a later ShouldAbortSync call finds progress off
                    // and no event args. m_ShouldAbortSync is not reset here; the next run resets
                    // it at its start.
                    this.WinFormsProgressDialogParentWindow = null;
                    this.m_CancelSync = false;
                    this._eventArgs = null;
                    this._lastProgressUpdatePercentage = 0;

                    // AlreadyUpdated is cleared again after every run, including failed and
                    // cancelled ones, so the flags set during this run do not carry into the next
                    // one.
                    foreach (ADGroupsAndUsersDS.TELBEZOUserRow userRow in adGroupsAndUsersDS.TELBEZOUser)
                    {
                        userRow.AlreadyUpdated = false;
                    }
                }

                Common.WriteToLog(SeverityLevel.Informational, callingMethodName.ToUpperInvariant() + " END", callingMethodName, debugLogger);
            }
            catch (System.Exception ex)
            {
                statusMessage = string.Format("UpdateFromActiveDirectory is terminating early due to the following exception: {0}", ex.Message);
                Common.WriteToLog(SeverityLevel.Error, statusMessage, callingMethodName, debugLogger);
                throw;
            }
        }
        #endregion

        #region ACTIVE DIRECTORY SYNCHRONIZE GROUPS AND USERS METHODS... (METHODS TO MARK USERS AND GROUPS FOR DELETION)


        /// <summary>
        /// Deletes the group.
        /// </summary>
        /// <param name="groupRow">The group row.</param>
        /// <param name="userLogger">The user logger.</param>
        /// <exception cref="System.ArgumentNullException">groupRow is Nothing</exception>
        public void DeleteGroup(ADGroupsAndUsersDS.CTCADGroupRow groupRow, EventLoggingDSFunctions userLogger)
        {
            const string c_CallingMethodName = "DeleteGroup";
            string message = null;
            // A null row throws ArgumentNullException, while a deleted or detached row returns
            // silently with nothing logged.
            if (groupRow == null)
            {
                throw new ArgumentNullException("groupRow");
            }
            if ((groupRow.RowState == System.Data.DataRowState.Deleted) || (groupRow.RowState == System.Data.DataRowState.Detached))
            {
                return;
            }

            // The checks run in order: already DeletedFromAD, already DeletedManually, then Added.
            // HasFlag tests single bits, so a row carrying several bits is handled by the first
            // test that matches it.
            if (groupRow.ChangeStatesEnum.HasFlag(ChangeStates.DeletedFromAD))
            {
                message = string.Format(@"The group ""{0}"" will not be deleted because the group is already marked as deleted in Active Directory.", groupRow.DisplayName);
                Common.WriteToLog(SeverityLevel.Informational, message, c_CallingMethodName, userLogger);
                return;
            }

            if (groupRow.ChangeStatesEnum.HasFlag(ChangeStates.DeletedManually))
            {
                message = string.Format(@"The group ""{0}"" will not be deleted because the group is already marked as manually deleted.", groupRow.DisplayName);
                Common.WriteToLog(SeverityLevel.Informational, message, c_CallingMethodName, userLogger);
                return;
            }

            // A group flagged Added has never been saved, so it is removed from the dataset
            // outright. Each linked user row that is also flagged Added and whose only link is
            // this group is deleted too; users with other links, or users already saved, stay in
            // the dataset.
            if (groupRow.ChangeStatesEnum.HasFlag(ChangeStates.Added))
            {
                message = string.Format(@"Group ""{0}"" will be deleted because this record has not been written yet to the database. This group will also be deleted from any users who were linked only to this group. The users will be left in the database.", groupRow.DisplayName);
                Common.WriteToLog(SeverityLevel.Informational, message, c_CallingMethodName, userLogger);

                foreach (ADGroupsAndUsersDS.GroupUserLookupRow thisLookupRow in groupRow.GetGroupUserLookupRows())
                {
                    ADGroupsAndUsersDS.TELBEZOUserRow thisUserRow = thisLookupRow.TELBEZOUserRow;
                    // Example: an Added user whose only GroupUserLookup row points to this group
                    // has a lookup count of 1 and is deleted; the same user also linked to a
                    // second group has 2 and is kept, as is any user not flagged Added.
                    if ((thisUserRow.RowState != System.Data.DataRowState.Deleted) && (thisUserRow.RowState != System.Data.DataRowState.Detached) && thisUserRow.ChangeStatesEnum.HasFlag(ChangeStates.Added) && (thisUserRow.GetGroupUserLookupRows().Length == 1))
                    {
                        message = string.Format(@"Group ""{1}"" will be deleted because this record has not been written yet to the database. The user ""{0}"" was linked only to this group and has not been written to the database yet. This user will ALSO be deleted from the database.", thisUserRow.DisplayName, groupRow.DisplayName);
                        Common.WriteToLog(SeverityLevel.Notice, message, c_CallingMethodName, userLogger);
                        thisUserRow.Delete();
                    }
                }

                // Delete on an Added row removes it from the table at once. AcceptChanges is then
                // called on the whole dataset, which also commits every other pending change in
                // it, so all remaining RowState values become Unchanged.
                groupRow.Delete();
                ((ADGroupsAndUsersDS)groupRow.Table.DataSet).AcceptChanges();
            }
            else
            {
                // Any other group, already saved and not flagged, is assigned DeletedManually,
                // replacing its other flags. The row stays in the table so the mark can be saved,
                // and later syncs skip it through the DeletedManually case.
                message = string.Format(@"Group ""{0}"" is marked as being manually deleted in TELBEZO by an administrator and will not be deleted automatically with Active Directory.", groupRow.DisplayName);
                Common.WriteToLog(SeverityLevel.Notice, message, c_CallingMethodName, userLogger);
                groupRow.ChangeStatesEnum = ChangeStates.DeletedManually;
            }
        }

        /// <summary>
        /// Deletes the user.
        /// </summary>
        /// <param name="userRow">The user row.</param>
        /// <param name="userLogger">The user logger.</param>
        /// <exception cref="System.ArgumentNullException">userRow is Nothing</exception>
        public void DeleteUser(ADGroupsAndUsersDS.TELBEZOUserRow userRow, EventLoggingDSFunctions userLogger)
        {
            const string c_CallingMethodName = "DeleteUser";
            string message = null;
            if (userRow == null)
            {
                throw new ArgumentNullException("userRow");
            }
            if ((userRow.RowState == System.Data.DataRowState.Deleted) || (userRow.RowState == System.Data.DataRowState.Detached))
            {
                return;
            }

            // Same order as for groups: already DeletedFromAD, already DeletedManually, then
            // Added; the first matching bit decides the outcome and the rest are not checked.
            if (userRow.ChangeStatesEnum.HasFlag(ChangeStates.DeletedFromAD))
            {
                message = string.Format(@"User ""{0}"" will not be deleted because the user is already marked as deleted in Active Directory.", userRow.DisplayName);
                Common.WriteToLog(SeverityLevel.Informational, message, c_CallingMethodName, userLogger);
                return;
            }

            if (userRow.ChangeStatesEnum.HasFlag(ChangeStates.DeletedManually))
            {
                message = string.Format(@"User ""{0}"" will not be deleted because the user is already marked as manually deleted.", userRow.DisplayName);
                Common.WriteToLog(SeverityLevel.Informational, message, c_CallingMethodName, userLogger);
                return;
            }

            // An unsaved (Added) user row is deleted from the dataset, and AcceptChanges on the
            // whole dataset then commits every other pending change as well, resetting their
            // RowState to Unchanged.
            if (userRow.ChangeStatesEnum.HasFlag(ChangeStates.Added))
            {
                message = string.Format(@"User ""{0}"" will be deleted because this record has not been written yet to the database.", userRow.DisplayName);
                Common.WriteToLog(SeverityLevel.Notice, message, c_CallingMethodName, userLogger);
                userRow.Delete();
                ((ADGroupsAndUsersDS)userRow.Table.DataSet).AcceptChanges();
            }
            else
            {
                // A saved row is assigned DeletedManually, replacing its other flags;
                // UpdateFromActiveDirectory then leaves it alone in later runs, because its switch
                // skips rows whose state equals DeletedManually.
                message = string.Format(@"User ""{0}"" is marked as being manually deleted in TELBEZO by an administrator and will not be deleted automatically with Active Directory.", userRow.DisplayName);
                Common.WriteToLog(SeverityLevel.Notice, message, c_CallingMethodName, userLogger);
                userRow.ChangeStatesEnum = ChangeStates.DeletedManually;
            }
        }

        #endregion ACTIVE DIRECTORY SYNCHRONIZE GROUPS AND USERS METHODS
        #region ACTIVE DIRECTORY USER/CONTACT METHODS (FIND, UPDATE, LINK...)

        /// <summary>
        /// Finds and automatically links the AD user to user row. Linking involves querying Active Directory by email address until it finds the matching AD user for the TELBEZO user account.
        /// </summary>
        /// <param name="userRow">The user row.</param>
        /// <param name="userLogger">The user logger.</param>
        /// <param name="adUserIsFromDomain">The domain in which the AD user was found.</param>
        /// <param name="forest">The forest to search (optional)</param>
        /// <param name="debugLogger">The debug logger.</param>
        /// <returns>UserPrincipal.</returns>
        /// <exception cref="System.ArgumentNullException">userRow is Nothing</exception>
        public UserPrincipal FindAndAutoLinkADUserToUserRow(ADGroupsAndUsersDS.TELBEZOUserRow userRow, EventLoggingDSFunctions userLogger, out Domain adUserIsFromDomain, Forest forest = null, EventLoggingDSFunctions debugLogger = null)
        {
            const string c_CallingMethodName = "FindAndAutoLinkADUserToUserRow";
            string message = string.Empty;

            try
            {
                // The out parameter is assigned before anything else so that the early returns
                // below leave it set to null.
                adUserIsFromDomain = null;
                UserPrincipal adUser = null;

                if (userRow == null)
                {
                    throw new ArgumentNullException("userRow");
                }

                // A row that is already AD-linked is refused, logged as a warning to both loggers,
                // and null is returned without any search.
                if (userRow.IsActiveDirectoryLinked)
                {
                    message = string.Format(@"The TELBEZO user account with email address ""{0}"" is already linked to an Active Directory object and cannot be linked again.", userRow.EmailAddress);
                    Common.WriteToLog(SeverityLevel.Warning, message, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Warning, message, c_CallingMethodName, debugLogger);
                    return null;
                }

                // Without an email address there is nothing to search on, so the row is logged as
                // an error and null is returned.
                if (string.IsNullOrWhiteSpace(userRow.EmailAddress))
                {
                    message = string.Format(@"The TELBEZO user account with email address ""{0}"" cannot be linked to an Active Directory account because the TELBEZO user does not have an email address.", userRow.DisplayName);
                    Common.WriteToLog(SeverityLevel.Error, message, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, message, c_CallingMethodName, debugLogger);
                    return null;
                }

                DirectoryEntry foundUserDirectoryEntry = null;
                message = string.Format("Searching Forest for TELBEZO user account with email address {0}", userRow.EmailAddress);
                Common.WriteToLog(SeverityLevel.Informational, message, c_CallingMethodName, debugLogger);
                // Searches the forest by email, with forest passed through as given, possibly
                // null. It fills foundUserDirectoryEntry and adUserIsFromDomain through ref, and
                // the matched domain is handed to LinkADUserToUserRow so it need not resolve the
                // domain again.
                adUser = this.m_ADFunctions.FindUserInForestByEmailAddress(userRow.EmailAddress, ref foundUserDirectoryEntry, ref adUserIsFromDomain, forest);

                if (adUser == null)
                {
                    message = string.Format(@"The TELBEZO user account with email address ""{0}"" could not be found in Active Directory and cannot be linked to any AD user object. No update was made.", userRow.EmailAddress);
                    Common.WriteToLog(SeverityLevel.Error, message, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, message, c_CallingMethodName, debugLogger);
                }
                else
                {
                    this.LinkADUserToUserRow(adUser, userRow, userLogger, adUserIsFromDomain, debugLogger);
                }

                // The principal is returned even when LinkADUserToUserRow declined to link it, for
                // example for a disabled TELBEZO account. A non-null result does not prove that
                // the row is linked.
                return adUser;
            }
            catch (System.Exception ex)
            {
                // Exceptions are written to the debug log only and rethrown unchanged.
                Common.WriteToLog(SeverityLevel.Error, @"THE FOLLOWING EXCEPTION HAS OCCURRED IN " + c_CallingMethodName + ": " + ex.Message, c_CallingMethodName, debugLogger);
                throw;
            }
        }

        /// <summary>
        /// Links up an active directory user row with a TELBEZO user account row (which already exists). AD-linking involves setting the TELBEZO-user account row's DomainSystemID, SAMAccountName, and SecurityIdentifierString.
        /// </summary>
        /// <param name="adUser">An active directory user object.</param>
        /// <param name="userRow">A TELBEZO user account row.</param>
        /// <param name="userLogger">The user logger.</param>
        /// <param name="adUserIsFromDomain">An active directory domain containing the user.</param>
        /// <param name="debugLogger">The debug logger.</param>
        /// <exception cref="System.ArgumentNullException">adUser or userRow is Nothing</exception>
        public void LinkADUserToUserRow(UserPrincipal adUser, ADGroupsAndUsersDS.TELBEZOUserRow userRow, EventLoggingDSFunctions userLogger, Domain adUserIsFromDomain = null, EventLoggingDSFunctions debugLogger = null)
        {
            const string c_CallingMethodName = "LinkADUserToUserRow";
            string message = null;

            // The null checks sit outside the try, so they reach the caller as
            // ArgumentNullException. Everything after them is caught below, logged and swallowed,
            // so a caller cannot tell from this void method whether the link was made.
            if (adUser == null)
            {
                throw new ArgumentNullException("adUser");
            }

            if (userRow == null)
            {
                throw new ArgumentNullException("userRow");
            }

            try
            {
                // An account that TELBEZO has disabled is never linked or updated from the
                // directory.
                if (!userRow.IsTELBEZOAccountEnabled)
                {
                    message = string.Format(@"The AD User with SAMAccountName ""{0}"" cannot be linked with TELBEZO User, email ""{1}"", because TELBEZO has disabled the account. Disabled accounts cannot be linked or synchronized.", adUser.SamAccountName, userRow.EmailAddress);
                    Common.WriteToLog(SeverityLevel.Error, message, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, message, c_CallingMethodName, debugLogger);
                    return;
                }

                // The row's email is captured before the refresh because
                // CheckForChangesToUserRowFromAD can overwrite userRow.EmailAddress with the AD
                // primary address; the comparison at the end relies on this saved copy.
                string emailAddress = userRow.EmailAddress;
                message = string.Format(@"VERBOSE LOGGING FOR LinkADUserToUserRow: {0} <{1} / {2}>...", adUser.DisplayName, adUser.SamAccountName, emailAddress);
                Common.WriteToLog(SeverityLevel.Informational, message, c_CallingMethodName, debugLogger);

                // The AD user must carry this exact address as its primary or as a proxy address;
                // otherwise the link is refused and nothing on the row changes.
                if (!this.m_ADFunctions.PrincipalHasThisEmailAddress(adUser, emailAddress))
                {
                    message = string.Format("The Active Directory user with SAM Account Name \"{0}\" could not be linked with the TELBEZO user account with email address \"{1}\" because the email address \"{1}\" does not exist as either a primary or proxy email address for the AD user object.", adUser.SamAccountName, emailAddress);
                    Common.WriteToLog(SeverityLevel.Error, message, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, message, c_CallingMethodName, debugLogger);
                    return;
                }

                // With no domain supplied, it is resolved from the principal; if that also fails,
                // the link is refused below and the row is not changed.
                if (adUserIsFromDomain == null)
                {
                    message = string.Format("LOOKING UP THE DOMAIN FOR PRINCIPAL {0} WITH SID: {1}, BECAUSE THIS WAS NOT SPECIFIED IN THE PARAMETERS...", adUser.Name, adUser.Sid.ToString());
                    Common.WriteToLog(SeverityLevel.Informational, message, c_CallingMethodName, debugLogger);
                    adUserIsFromDomain = this.m_ADFunctions.GetDomainForPrincipal(adUser, null);
                }

                if (adUserIsFromDomain == null)
                {
                    message = string.Format("The Active Directory user with SAM Account Name \"{0}\" could not be linked with the TELBEZO user account because TELBEZO could not figure out which domain the Active Directory user resided in. An update to the TELBEZO user was not made.", adUser.SamAccountName);
                    Common.WriteToLog(SeverityLevel.Error, message, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, message, c_CallingMethodName, debugLogger);
                    return;
                }

                // Linking happens inside CheckForChangesToUserRowFromAD, which fills the null SAM
                // account name, SID and domain SID columns from adUser. The local anyChangesMade
                // collects whether anything changed but is not passed back to the caller.
                bool anyChangesMade = false;
                this.CheckForChangesToUserRowFromAD(userRow, adUser, userLogger, ref anyChangesMade, adUserIsFromDomain, debugLogger);

                if (userRow.EmailAddress.Equals(emailAddress, StringComparison.InvariantCultureIgnoreCase) == false)
                {
                    message = string.Format(@"The email address in Active Directory (""{0}"") differed from the email address ""{1}"" that was linked in TELBEZO. The emil address in the TELBEZO user account will stay the same and the duplicate email in Active Directory should be corrected.", emailAddress, userRow.EmailAddress);
                    Common.WriteToLog(SeverityLevel.Warning, message, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Warning, message, c_CallingMethodName, debugLogger);
                }
            }
            catch (System.Exception ex)
            {
                message = string.Format("THE TELBEZO USER ACCOUNT WITH EMAIL ADDRESS \"{0}\" COULD NOT BE LINKED WITH ACTIVE DIRECTORY WITH SAM ACCOUNT NAME \"{1}\" DUE TO THE FOLLOWING ERROR: {2}", userRow.EmailAddress, adUser.SamAccountName, ex.Message);
                Common.WriteToLog(SeverityLevel.Error, message, c_CallingMethodName, userLogger);
                Common.WriteToLog(SeverityLevel.Error, message, c_CallingMethodName, debugLogger);
            }
        }

        /// <summary>
        /// Unlinks a TELBEZO user account row from its Active Directory account. Rows that were only added locally are deleted.
        /// </summary>
        /// <param name="telbezoUserRow">A TELBEZO user account row.</param>
        /// <param name="logger">The logger.</param>
        public void UnlinkUserRowFromAD(ADGroupsAndUsersDS.TELBEZOUserRow telbezoUserRow, EventLoggingDSFunctions logger)
        {
            const string c_CallingMethodName = "UnlinkUserRowFromAD";
            string statusMessage = string.Empty;

            if (telbezoUserRow == null)
            {
                throw new ArgumentNullException("telbezoUserRow");
            }

            // A row that is not AD-linked is left unchanged; the attempt is only logged as
            // informational.
            if (!telbezoUserRow.IsActiveDirectoryLinked)
            {
                statusMessage = string.Format("The TELBEZO user account with email address {0}'\' is NOT currently linked with an Active Directory account, and therefore the attempt to unlink this account was ignored.", telbezoUserRow.EmailAddress);
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, logger);
                return;
            }

            // DELETE Additions...
            if (telbezoUserRow.ChangeStatesEnum.HasFlag(ChangeStates.Added))
            {
                // An Added row has never been saved, so unlinking deletes it from the dataset
                // instead of clearing columns. AcceptChanges on the whole dataset then commits
                // every other pending change too.
                statusMessage = string.Format("The TELBEZO user account with email address {0}'\' will be completly deleted (unxpectedly) because the account was never synchronized back to Active Directory, and the account is still only available in the Active Directory user connector's local memory.", telbezoUserRow.EmailAddress);
                Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, logger);

                ADGroupsAndUsersDS dsADGroupsAndUsers = (ADGroupsAndUsersDS)telbezoUserRow.Table.DataSet;
                telbezoUserRow.Delete();
                dsADGroupsAndUsers.AcceptChanges();
            }
            else
            {
                // A saved row keeps its data and loses only the three AD identifier columns;
                // Modified is OR-ed in so earlier bits stay and the change is picked up when
                // saved.
                telbezoUserRow.SetADSystemIDNull();
                telbezoUserRow.SetADSamAccountNameNull();
                telbezoUserRow.SetADDomainSystemIDNull();

                telbezoUserRow.ChangeStatesEnum = telbezoUserRow.ChangeStatesEnum | ChangeStates.Modified;

                statusMessage = string.Format("The TELBEZO user account with email address \"{0}\" will be unlinked from Active Directory successfully.", telbezoUserRow.EmailAddress);
                Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, logger);
            }
        }

        /// <summary>
        /// Finds a user principal in the specified active directory domain, by SID and SAM account name, or by email address.
        /// </summary>
        /// <param name="userRow">The user row.</param>
        /// <param name="newADSystemIDFound">The new AD system ID found.</param>
        /// <param name="foundUserDirectoryEntry">The found user directory entry.</param>
        /// <param name="foundInDomain">The found in domain.</param>
        /// <param name="domain">The domain.</param>
        /// <param name="useStrictADChecking">if set to <c>true</c> [use strict ad checking].</param>
        /// <param name="debugLogger">The debug logger.</param>
        /// <exception cref="System.ArgumentNullException">userRow is Nothing</exception>
        public UserPrincipal FindUserInActiveDirectoryDomain(ADGroupsAndUsersDS.TELBEZOUserRow userRow, out string newADSystemIDFound, out DirectoryEntry foundUserDirectoryEntry, out Domain foundInDomain, Domain domain = null, bool useStrictADChecking = true, EventLoggingDSFunctions debugLogger = null)
        {
            const string c_CallingMethodName = "FindUserInActiveDirectoryDomain";

            if (userRow == null)
            {
                throw new ArgumentNullException("userRow");
            }

            // The out values start empty or null, so on a miss callers see an empty SID, no
            // directory entry and a null domain.
            newADSystemIDFound = string.Empty;
            foundUserDirectoryEntry = null;
            foundInDomain = null;
            UserPrincipal userPrincipal = null;
            string statusMessage;

            try
            {
                // A null domain means the current domain, resolved through
                // Domain.GetCurrentDomain.
                if (domain == null)
                {
                    domain = Domain.GetCurrentDomain();
                }

                // Linked rows are first looked up by SAM account name plus stored SID, and
                // FindUserInDomain can report a replacement SID through newADSystemIDFound. Only
                // when useStrictADChecking is false and the row has an email does it fall back to
                // an email search. Unlinked rows are searched by email only, whatever the strict
                // setting.
                if (userRow.IsActiveDirectoryLinked)
                {
                    statusMessage = string.Format("ABOUT TO FIND IN DOMAIN \"{0}\" USING SID AND SAM ACCOUNT NAME: \"{1} <{2}>\"", domain.Name, userRow.DisplayName, userRow.ADSystemID);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    userPrincipal = this.m_ADFunctions.FindUserInDomain(domain, userRow.ADSamAccountName, userRow.ADSystemID, ref newADSystemIDFound, ref foundUserDirectoryEntry);
                    if (userPrincipal != null)
                    {
                        if (string.IsNullOrWhiteSpace(newADSystemIDFound))
                        {
                            statusMessage = string.Format("THE USER \"{0}\" WAS FOUND IN DOMAIN \"{1}\".", userRow.DisplayName, domain.Name);
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        }
                        else
                        {
                            statusMessage = string.Format("THE USER \"{0}\" WAS FOUND IN DOMAIN \"{1}\". NEW SID=\"{2}\".", userRow.DisplayName, domain.Name, newADSystemIDFound);
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        }

                        // foundInDomain is assigned only on a match; every miss leaves it null.
                        foundInDomain = domain;
                        return userPrincipal;
                    }

                    statusMessage = string.Format("THE USER \"{0}\" WAS NOT FOUND IN DOMAIN \"{1}\". FIND USER BY IDS FAILED.", userRow.DisplayName, domain.Name);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);

                    if (!useStrictADChecking && !string.IsNullOrWhiteSpace(userRow.EmailAddress))
                    {
                        statusMessage = string.Format(@"SEARCHING IN DOMAIN (""{0}"") USING EMAIL FOR USER ""{1} <{2}>""...", domain.Name, userRow.DisplayName, userRow.EmailAddress);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        userPrincipal = this.m_ADFunctions.FindUserInDomainByEmailAddress(domain, userRow.EmailAddress, ref foundUserDirectoryEntry);
                        if (userPrincipal != null)
                        {
                            statusMessage = string.Format("THE USER \"{0}\" WAS FOUND IN DOMAIN \"{1}\" BY EMAIL ADDRESS \"{2}\".", userRow.DisplayName, domain.Name, userRow.EmailAddress);
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                            try
                            {
                                // Reading the SID is wrapped so that a failure leaves
                                // newADSystemIDFound empty instead of aborting the search. Callers
                                // then treat the match as found without a new SID, and
                                // UpdateFromActiveDirectory skips the SID update for it.
                                newADSystemIDFound = userPrincipal.Sid.ToString();
                            }
                            catch
                            {
                            }

                            if (!string.IsNullOrWhiteSpace(newADSystemIDFound))
                            {
                                statusMessage = string.Format("THE USER \"{0}\" NEW AD SID WILL BE UPDATED FROM OLD SID, \"{1}\" TO NEW SID: \"{2}\".", userRow.DisplayName, userRow.ADSystemID, newADSystemIDFound);
                                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                            }

                            foundInDomain = domain;
                            return userPrincipal;
                        }
                    }
                }
                else
                {
                    statusMessage = string.Format("SEARCHING IN DOMAIN (\"{2}\") USING EMAIL FOR USER \"{0} <{1}>\"...", userRow.DisplayName, userRow.EmailAddress, domain.Name);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    userPrincipal = this.m_ADFunctions.FindUserInDomainByEmailAddress(domain, userRow.EmailAddress, ref foundUserDirectoryEntry);
                    if (userPrincipal != null)
                    {
                        statusMessage = string.Format("THE USER \"{0}\" WAS FOUND IN DOMAIN \"{1}\" BY EMAIL ADDRESS \"{2}\".", userRow.DisplayName, domain.Name, userRow.EmailAddress);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        foundInDomain = domain;

                        try
                        {
                            newADSystemIDFound = userPrincipal.Sid.ToString();
                        }
                        catch
                        {
                        }

                        if (!string.IsNullOrWhiteSpace(newADSystemIDFound))
                        {
                            statusMessage = string.Format("THE USER \"{0}\" NEW AD SID WILL BE UPDATED TO NEW SID: \"{1}\".", userRow.DisplayName, newADSystemIDFound);
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        }

                        return userPrincipal;
                    }

                    statusMessage = string.Format("THE USER \"{0}\" WAS NOT FOUND IN DOMAIN \"{1}\". FIND USER BY EMAIL ADDRESS FAILED: \"{2}\".", userRow.DisplayName, domain.Name, userRow.EmailAddress);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                }

                // Reached only on a miss, so the result is null with foundInDomain still null.
                return userPrincipal;

            }
            catch (System.Exception ex)
            {
                Common.WriteToLog(SeverityLevel.Error, @"THE FOLLOWING EXCEPTION HAS OCCURRED IN " + c_CallingMethodName + ": " + ex.Message, c_CallingMethodName, debugLogger);
                throw;
            }
        }

        /// <summary>
        /// Finds a user in any domain in an active directory forest. When no forest is given, the current domain is searched first.
        /// </summary>
        /// <param name="userRow">The user row.</param>
        /// <param name="newADSystemIDFound">The new AD system ID found.</param>
        /// <param name="foundUserDirectoryEntry">The found user directory entry.</param>
        /// <param name="foundInDomain">The found in domain.</param>
        /// <param name="forest">The forest.</param>
        /// <param name="useStrictADChecking">if set to <c>true</c> [use strict ad checking].</param>
        /// <param name="debugLogger">The debug logger.</param>
        /// <exception cref="System.ArgumentNullException">userRow is Nothing</exception>
        public UserPrincipal FindUserInActiveDirectoryForest(ADGroupsAndUsersDS.TELBEZOUserRow userRow, out string newADSystemIDFound, out DirectoryEntry foundUserDirectoryEntry, out Domain foundInDomain, Forest forest = null, bool useStrictADChecking = true, EventLoggingDSFunctions debugLogger = null)
        {
            const string callingMethodName = "FindUserInActiveDirectoryForest";
            // The out values are assigned before the null check so they are set on every path that
            // returns normally.
            newADSystemIDFound = string.Empty;
            foundUserDirectoryEntry = null;
            foundInDomain = null;

            if (userRow == null)
            {
                throw new ArgumentNullException("userRow");
            }

            string statusMessage;

            try
            {
                UserPrincipal userPrincipal = null;
                Domain domain = null;
                // With no forest given, the current forest is used and the current domain is tried
                // first and remembered in domain so the loop below can skip it. With a forest
                // given, domain stays null and every domain in that forest is searched in order.
                if (forest == null)
                {
                    forest = Forest.GetCurrentForest();
                    statusMessage = string.Format(@"FOUND FOREST ""{0}"". ABOUT TO SEARCH ON DOMAIN CONTROLLER FOR USER ""{1} / {2}"" USING SID AND SAM ACCOUNT NAME IN CURRENT DOMAIN...", forest.Name, userRow.DisplayName, userRow.EmailAddress);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);

                    domain = Domain.GetCurrentDomain();
                    userPrincipal = this.FindUserInActiveDirectoryDomain(userRow, out newADSystemIDFound, out foundUserDirectoryEntry, out foundInDomain, domain, useStrictADChecking, debugLogger);
                    if (userPrincipal != null)
                    {
                        return userPrincipal;
                    }
                }

                foreach (Domain aDomain in forest.Domains)
                {
                    // Skips the domain already tried above; when a forest was passed in, domain is
                    // null and no domain is skipped.
                    if (aDomain != domain)
                    {
                        // Each call reassigns the out values, so after a full miss they hold the
                        // last domain's results: an empty SID, no directory entry and a null
                        // domain.
                        userPrincipal = this.FindUserInActiveDirectoryDomain(userRow, out newADSystemIDFound, out foundUserDirectoryEntry, out foundInDomain, aDomain, useStrictADChecking, debugLogger);
                        if (userPrincipal != null)
                        {
                            return userPrincipal;
                        }
                    }
                }

                // Null when no domain in the forest matched.
                return userPrincipal;
            }
            catch (System.Exception ex)
            {
                Common.WriteToLog(SeverityLevel.Error, @"THE FOLLOWING EXCEPTION HAS OCCURRED IN " + callingMethodName + ": " + ex.Message, callingMethodName, debugLogger);
                throw;
            }
        }
        #endregion ACTIVE DIRECTORY METHODS

        #region ACTIVE DIRECTORY'S CORE GROUP METHODS (CREATE, UPDATE, LINK...)

        /// <summary>
        /// Synchronizes a list of active directory groups. Returns a list of CTCADGroupRows that were synched.
        /// </summary>
        /// <param name="groupsToAdd">The groups to add.</param>
        /// <param name="adGroupsAndUsersDS">The ad groups and users ds.</param>
        /// <param name="userLogger">The user logger.</param>
        /// <param name="winFormsProgressDialogParentWindow">The win forms progress dialog parent window.</param>
        /// <param name="debugLogger">The debug logger.</param>
        /// <exception cref="System.ArgumentNullException">groupsToAdd is Nothing, or adGroupsAndUsersDS Is Nothing</exception>
        public List<ADGroupsAndUsersDS.CTCADGroupRow> AddAndUpdateGroupsAsNeeded(List<GroupPrincipal> groupsToAdd, ADGroupsAndUsersDS adGroupsAndUsersDS, EventLoggingDSFunctions userLogger, IWin32Window winFormsProgressDialogParentWindow = null, EventLoggingDSFunctions debugLogger = null)
        {
            if (groupsToAdd == null)
            {
                throw new ArgumentNullException("SamAccountNamesOfGroupsToAdd");
            }

            if (adGroupsAndUsersDS == null)
            {
                throw new ArgumentNullException("adGroupsAndUsersDS");
            }

            const string c_CallingMethodName = "AddAndUpdateGroupsAsNeeded";
            string logMessage = string.Empty;

            // When the caller passes no debug logger and GenerateADSynchRealTimeDebugLog is on, a
            // real-time log object is created for this run and passed to every helper called
            // below.
            if ((debugLogger == null) && (this.m_SyncSettings.GenerateADSynchRealTimeDebugLog == true))
            {
                debugLogger = Common.CreateRealTimeLogObject("TELBEZO_ADSYNCH_DEBUG_LOG");
            }

            Common.WriteToLog(SeverityLevel.Informational, c_CallingMethodName.ToUpperInvariant() + " BEGIN", c_CallingMethodName, debugLogger);

            var list = new List<ADGroupsAndUsersDS.CTCADGroupRow>();
            ADGroupsAndUsersDS.CTCADGroupRow groupRow = null;
            bool anyChangesMade = false;

            string winFormsMessage = null;
            int overallPercentageComplete = 0;
            int individualPercentageComplete = 0;

            try
            {
                Common.WriteToLog(SeverityLevel.Informational, @"ABOUT TO LOOP THROUGH AND SYNCH ""groupsToAdd"": ALL GROUPS FROM ACTIVE DIRECTORY...", c_CallingMethodName, debugLogger);
                // Per-run state is reset as in UpdateFromActiveDirectory. Here _eventArgs is
                // created even without a dialog, but m_CancelSync stays off unless a progress
                // dialog is shown, so ShouldAbortSync ignores it until then.
                this.WinFormsProgressDialogParentWindow = winFormsProgressDialogParentWindow;
                this.m_CancelSync = false;
                this.m_ShouldAbortSync = false;
                this._eventArgs = new ResynchProgressEventArgs();

                // The progress form is set up as in UpdateFromActiveDirectory and shown
                // modelessly, so this method keeps running while it is open.
                if (this.m_SyncSettings.ShowProgressDialogs)
                {
                    this._eventArgs = new ResynchProgressEventArgs();
                    this.m_CancelSync = true;
                    var progress = new frmProgress(this, true, null);
                    progress.Text = "Active Directory Synchronization - Progress";
                    progress.UpperStatusStripStatusText.Text = "Step 1 of 3";
                    progress.LowerStatusStripStatusText.Text = "Step 1 of 3";
                    progress.UpperStatusStripProgressBar.Value = 0;
                    progress.LowerStatusStripProgressBar.Value = 0;
                    Common.WriteToLog(SeverityLevel.Informational, @"VERBOSE SYNC LOGGING: DONE INSTANTIATING PROGRESS_FORM.", c_CallingMethodName, debugLogger);
                    progress.Show(winFormsProgressDialogParentWindow);
                }

                // A cancel at this first check returns the empty list; the finally block still
                // raises the completed event and resets run state.
                if (this.ShouldAbortSync("Step 1 of 3", 0, "Step 1 of 3", 0))
                {
                    Common.WriteToLog(SeverityLevel.Informational, "The user chose to cancel this operation.", c_CallingMethodName, debugLogger);
                    Common.WriteToLog(SeverityLevel.Informational, c_CallingMethodName.ToUpperInvariant() + " END", c_CallingMethodName, debugLogger);
                    return list;
                }

                int counter = 0;

                foreach (var groupPrincipal in groupsToAdd)
                {
                    counter++;
                    // Example: with 3 groups the second gives (2 / 3) * 100 = 66.66, cast to 66.
                    // An empty list never enters the loop, so Count is never used as a zero
                    // divisor.
                    overallPercentageComplete = (int)(((decimal)counter / (decimal)groupsToAdd.Count) * 100);

                    winFormsMessage = string.Format(@"Security Group {0} of {1} ({2})", counter, groupsToAdd.Count, groupPrincipal.Name);

                    // individualPercentageComplete stays 0 in this method; the lower bar is driven
                    // per member inside AddOrUpdateGroupAsNeeded.
                    if (this.ShouldAbortSync(winFormsMessage, overallPercentageComplete, null, individualPercentageComplete))
                    {
                        Common.WriteToLog(SeverityLevel.Informational, "The user chose to cancel this operation.", c_CallingMethodName, debugLogger);
                        Common.WriteToLog(SeverityLevel.Informational, c_CallingMethodName.ToUpperInvariant() + " END", c_CallingMethodName, debugLogger);
                        return list;
                    }

                    Common.WriteToLog(SeverityLevel.Informational, winFormsMessage, c_CallingMethodName, debugLogger);
                    bool groupRowAlreadyExisted = false;
                    // Each principal gets a row, either added or refreshed, with its membership
                    // reconciled. anyChangesMade accumulates across all groups but is not
                    // returned, and groupRowAlreadyExisted is not read. A cancel inside the call
                    // returns the row early, and the next check in this loop returns true because
                    // m_ShouldAbortSync is latched.
                    groupRow = this.AddOrUpdateGroupAsNeeded(adGroupsAndUsersDS, groupPrincipal, null, userLogger, ref anyChangesMade, out groupRowAlreadyExisted, debugLogger);
                    // The row is added to the result even when AddOrUpdateGroupAsNeeded returned
                    // early after a confirmed cancel.
                    list.Add(groupRow);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged to both loggers and swallowed; the method still returns the
                // rows collected before the failure, and the finally block runs as usual.
                logMessage = string.Format("THE FOLLOWING ERROR WAS ENCOUNTERED WHEN SYNCHRONIZING {0}: {1}", c_CallingMethodName, ex.Message);
                Common.WriteToLog(SeverityLevel.Error, logMessage, c_CallingMethodName, userLogger);
                Common.WriteToLog(SeverityLevel.Error, logMessage, c_CallingMethodName, debugLogger);
            }
            finally
            {
                // Runs on every exit, cancel and error included: raises the completed event and
                // clears the parent window, the cancel switch, the event args and the last
                // percentage.
                var resynchCompletedEventArgs = new ResynchCompletedEventArgs();
                this.FireResynchCompletedEvent(resynchCompletedEventArgs);
                this.WinFormsProgressDialogParentWindow = null;
                this.m_CancelSync = false;
                this._eventArgs = null;
                this._lastProgressUpdatePercentage = 0;
            }

            Common.WriteToLog(SeverityLevel.Informational, c_CallingMethodName.ToUpperInvariant() + " END", c_CallingMethodName, debugLogger);

            return list;
        }


        /// <summary>
        /// Adds the or update group. Also queries active directory and synchronizes all of the group memberships.
        /// </summary>
        /// <param name="adGroupsAndUsersDS">The ad groups and users ds.</param>
        /// <param name="adGroup">The ad group.</param>
        /// <param name="adGroupKnownDomain">The ad group known domain.</param>
        /// <param name="userLogger">The user logger.</param>
        /// <param name="anyChangesMade">Set to <c>true</c> when any change was made.</param>
        /// <param name="groupRowAlreadyExisted">Set to <c>false</c> when the group row was just added.</param>
        /// <param name="debugLogger">The debug logger.</param>
        public ADGroupsAndUsersDS.CTCADGroupRow AddOrUpdateGroupAsNeeded(ADGroupsAndUsersDS adGroupsAndUsersDS, GroupPrincipal adGroup, Domain adGroupKnownDomain, EventLoggingDSFunctions userLogger, ref bool anyChangesMade, out bool groupRowAlreadyExisted,  EventLoggingDSFunctions debugLogger = null)
        {
            string callingMethodName = "AddOrUpdateGroupAsNeeded";
            string statusMessage;

            try
            {
                // Defaults to true and becomes false only when a new group row is added.
                groupRowAlreadyExisted = true;

                // Existing rows are matched by the group's SID only; no SAM account name or name
                // match is tried here, so a group whose SID differs from the stored one gets a new
                // row.
                ADGroupsAndUsersDS.CTCADGroupRow returnedGroupRow = adGroupsAndUsersDS.CTCADGroup.FindByADSystemID(adGroup.Sid.ToString());
                if (returnedGroupRow == null)
                {
                    string systemDomainGuid = string.Empty;
                    // A supplied domain is used as is; otherwise it is resolved from the
                    // principal.
                    Domain foundInDomain = adGroupKnownDomain;
                    if (foundInDomain == null)
                    {
                        statusMessage = string.Format("GETTING DOMAIN FOR GROUP WITH SYSTEM ID: \"{0}\" FROM PRINCIPAL \"{1}\" ...", adGroup.DisplayName, adGroup.SamAccountName);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                        foundInDomain = this.m_ADFunctions.GetDomainForPrincipal(adGroup, null);
                    }

                    // When no domain can be resolved, the new row is stored with an empty domain
                    // SID.
                    if (foundInDomain != null)
                    {
                        statusMessage = string.Format("ABOUT TO GET SID FOR DOMAIN: {0}", foundInDomain.Name);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);

                        systemDomainGuid = m_ADFunctions.GetDomainSystemID(foundInDomain).ToString();
                    }

                    // A null name or description becomes an empty string, and an empty or
                    // whitespace name falls back to the SAM account name.
                    string displayName = adGroup.Name ?? string.Empty;
                    string description = adGroup.Description ?? string.Empty;
                    if (string.IsNullOrWhiteSpace(displayName))
                    {
                        displayName = adGroup.SamAccountName;
                    }

                    // The new row gets a fresh Guid ID, ChangeStates.Added, the group SID, domain
                    // SID, SAM account name, display name and description. On this path
                    // anyChangesMade is left as it was; in this method it changes only through the
                    // refresh, SyncUserRow and the removed-member loop below.
                    returnedGroupRow = adGroupsAndUsersDS.CTCADGroup.AddCTCADGroupRow(Guid.NewGuid(), (int)ChangeStates.Added, adGroup.Sid.ToString(), systemDomainGuid, adGroup.SamAccountName, displayName, description);
                    groupRowAlreadyExisted = false;

                    statusMessage = string.Format(@"NEW GROUP ""{0}"" HAS BEEN FOUND AND SCHEDULED TO BE ADDED TO THE TELBEZO DATABASE.", displayName);
                    Common.WriteToLog(SeverityLevel.Notice, statusMessage, callingMethodName, userLogger);
                }
                else
                {
                    // The message choice below tests the shared anyChangesMade flag, which may
                    // already be true from earlier work by the caller before this group was
                    // refreshed.
                    this.CheckForChangesToGroupRowFromAD(returnedGroupRow, adGroup, userLogger, ref anyChangesMade, adGroupKnownDomain, debugLogger);
                    if (anyChangesMade)
                    {
                        statusMessage = string.Format(@"THE SECURITY GROUP ""{0}"" EXISTED IN TELBEZO BEFORE, AND THE GROUP RECORD IS BEING CORRECTED TO REFLECT ITS CURRENT INFORMATION IN ACTIVE DIRECTORY.", returnedGroupRow.DisplayName);
                    }
                    else
                    {
                        statusMessage = string.Format(@"THE SECURITY GROUP ""{0}"" EXISTED IN TELBEZO BEFORE, AND THIS GROUP DOES NOT NEED TO BE UPDATED.", returnedGroupRow.DisplayName);
                    }

                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, userLogger);
                }

                statusMessage = string.Format("ABOUT TO GET MEMBERS FROM AD GROUP: {0}", adGroup.Name);
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                // true returns members of nested groups as well, as one flat result.
                PrincipalSearchResult<Principal> membersInActiveDirectory = adGroup.GetMembers(true);
                statusMessage = string.Format("DONE GETTING MEMBERS FROM AD GROUP: {0}; {1} MEMBERS FOUND.", adGroup.Name, membersInActiveDirectory.Count().ToString());
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);

                List<ADGroupsAndUsersDS.GroupUserLookupRow> existingLookupRows = new List<ADGroupsAndUsersDS.GroupUserLookupRow>();
                List<UserPrincipal> adUsers = new List<UserPrincipal>();
                // The foreach casts every member to UserPrincipal, so a member of any other
                // principal type raises InvalidCastException, which the catch below logs and
                // rethrows.
                foreach (UserPrincipal entry in membersInActiveDirectory)
                {
                    adUsers.Add(entry);
                }

                statusMessage = string.Format("ABOUT TO SYNCHRONIZE (CASTING) USERS FROM AD GROUP: {0}; {1} MEMBERS FOUND...", adGroup.Name, adUsers.Count.ToString());
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);

                int counter = 0;
                int individualPercentageComplete = 0;
                string userProcessStatusMessage = string.Empty;

                foreach (UserPrincipal adUser in adUsers)
                {
                    counter++;
                    // Example: with 5 members the fourth gives (4 / 5) * 100 = 80. Only the lower
                    // line and bar change here; the null upper values keep the group-level text
                    // and bar.
                    individualPercentageComplete = (int)(((decimal)counter / (decimal)adUsers.Count) * 100);
                    userProcessStatusMessage = string.Format("--> Processing {0} of {1}: {2}", counter, adUsers.Count, adUser.Name);
                    Common.WriteToLog(SeverityLevel.Informational, userProcessStatusMessage, callingMethodName, debugLogger);

                    // On a confirmed cancel the group row is returned with its membership only
                    // partly reconciled, and the removed-member pass below is skipped entirely.
                    if (this.ShouldAbortSync(null, null, userProcessStatusMessage, individualPercentageComplete))
                    {
                        statusMessage = "The user chose to cancel this operation.";
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                        return returnedGroupRow;
                    }

                    bool boolUserRowJustAdded = false;
                    ADGroupsAndUsersDS.TELBEZOUserRow userRow = this.SyncUserRow(adGroupsAndUsersDS, adUser, null, userLogger, ref anyChangesMade, out boolUserRowJustAdded, debugLogger);
                    if (userRow != null)
                    {
                        // An existing link is looked up by group ID and user ID. A new link is
                        // added with ChangeStates.Added and logged, but unlike SyncUserRow's
                        // additions it does not set anyChangesMade.
                        ADGroupsAndUsersDS.GroupUserLookupRow lookupRow = adGroupsAndUsersDS.GroupUserLookup.FindByGroupIDUserID(returnedGroupRow.ID, userRow.ID);
                        if (lookupRow == null)
                        {
                            lookupRow = adGroupsAndUsersDS.GroupUserLookup.AddGroupUserLookupRow(returnedGroupRow, userRow, (int)ChangeStates.Added);
                            statusMessage = string.Format(@"THE USER ""{0}"" WAS LINKED SUCCESSFULLY WITH THE GROUP: ""{1}"".", userRow.EmailAddress, returnedGroupRow.DisplayName);
                            Common.WriteToLog(SeverityLevel.Notice, statusMessage, callingMethodName, userLogger);
                            Common.WriteToLog(SeverityLevel.Notice, statusMessage, callingMethodName, debugLogger);
                        }
                        else
                        {
                            statusMessage = string.Format(@"THE USER ""{0}"" IS ALREADY LINKED WITH THE GROUP: ""{1}"" AND WILL NOT BE LINKED AGAIN.", userRow.EmailAddress, returnedGroupRow.DisplayName);
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, userLogger);
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                        }

                        // Every link that matches a current AD member, new or old, is recorded so
                        // the next loop can tell which links no longer have a member behind them.
                        existingLookupRows.Add(lookupRow);
                    }
                }

                // One last progress check at 100 percent before links are removed.
                if (this.ShouldAbortSync(null, null, null, 100))
                {
                    statusMessage = "The user chose to cancel this operation.";
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                    return returnedGroupRow;
                }

                // Links not recorded above are assigned DeletedFromAD, dropping their other flags.
                // This also covers links whose user SyncUserRow returned null for, for example a
                // member without an email address, because those members never reach the list.
                foreach (var lookupRow in returnedGroupRow.GetGroupUserLookupRows())
                {
                    if (!existingLookupRows.Contains(lookupRow))
                    {
                        statusMessage = string.Format("THE USER \"{0}\" IS NO LONGER LINKED WITH THE GROUP \"{1}\" BECAUSE THE USER HAS BEEN REMOVED FROM GROUP \"{2}\" IN ACTIVE DIRECTORY.", lookupRow.TELBEZOUserRow.DisplayName, returnedGroupRow.DisplayName, lookupRow.TELBEZOUserRow.EmailAddress, returnedGroupRow.DisplayName);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                        lookupRow.ChangeState = (int)ChangeStates.DeletedFromAD;
                        anyChangesMade = true;
                    }
                }

                return returnedGroupRow;
            }
            catch (Exception ex)
            {
                Common.WriteToLog(SeverityLevel.Error, @"THE FOLLOWING EXCEPTION HAS OCCURRED IN " + callingMethodName + ": " + ex.Message, callingMethodName, debugLogger);
                throw;
            }

        }

        /// <summary>
        /// Finds a group in the specified active directory domain by SID and SAM account name, or by display name when strict checking is off.
        /// </summary>
        /// <param name="groupRow">The group row.</param>
        /// <param name="userLogger">The user logger.</param>
        /// <param name="foundInDomain">The found in domain.</param>
        /// <param name="domain">The domain.</param>
        /// <param name="debugLogger">The debug logger.</param>
        /// <exception cref="System.ArgumentNullException">groupRow is Nothing</exception>
        public GroupPrincipal FindGroupInActiveDirectoryDomain(ADGroupsAndUsersDS.CTCADGroupRow groupRow, EventLoggingDSFunctions userLogger, out Domain foundInDomain, Domain domain = null, EventLoggingDSFunctions debugLogger = null)
        {
            if (groupRow == null)
            {
                throw new ArgumentNullException("groupRow");
            }

            const string c_CallingMethodName = "FindGroupInActiveDirectoryDomain";
            foundInDomain = null;
            string statusMessage;
            string newADSystemIDFound = null;

            try
            {
                if (domain == null)
                {
                    domain = Domain.GetCurrentDomain();
                }

                // Without a stored SID the group is not searched at all: the miss is logged as an
                // error to both loggers and null is returned.
                if (string.IsNullOrWhiteSpace(groupRow.ADSystemID))
                {
                    statusMessage = string.Format("THE GROUP \"{0}\" COULD NOT BE FOUND. FIND USER BY SAM ACCOUNT NAME FAILED DUE TO MISSING GROUP SID.", groupRow.DisplayName);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                    return null;
                }

                GroupPrincipal foundGroupPrincipal = null;
                DirectoryEntry foundGroupDirectoryEntry = null;
                statusMessage = string.Format("SEARCHING FOR GROUP \"{0}\" IN DOMAIN \"{2}\" ON SAM ACCOUNT NAME OF THE GROUP, \"{1}\"...", groupRow.DisplayName, groupRow.ADSamAccountName, domain.Name);
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                // FindGroupInDomain searches using both the SAM account name and the stored SID,
                // and can report a replacement SID through newADSystemIDFound.
                foundGroupPrincipal = this.m_ADFunctions.FindGroupInDomain(domain, groupRow.ADSamAccountName, groupRow.ADSystemID, ref newADSystemIDFound, ref foundGroupDirectoryEntry);

                if (foundGroupPrincipal != null)
                {
                    // A reported SID is written to the row at once with Modified OR-ed in; there
                    // is no anyChangesMade parameter here, so the change shows only on the row
                    // itself.
                    if (!string.IsNullOrWhiteSpace(newADSystemIDFound))
                    {
                        statusMessage = string.Format("SYSTEM ID HAS CHANGED FOR GROUP \"{0}\" IN DOMAIN \"{1}\". GROUP SID IS BEING CHANGED IN THE TELBEZO CACHE TABLES.", groupRow.DisplayName, domain.Name);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        groupRow.ADSystemID = newADSystemIDFound;
                        groupRow.ChangeState = (int)ChangeStates.Modified | groupRow.ChangeState;
                    }
                    else
                    {
                        statusMessage = string.Format("THE GROUP \"{0}\", DOES NOT REQUIRE ANY CHANGES TO ITS SID.", groupRow.DisplayName);
                        if (this.m_SyncSettings.LogDetailLevel == LogDetailLevel.High)
                        {
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, userLogger);
                        }

                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    }

                    foundInDomain = domain;
                    return foundGroupPrincipal;
                }

                // Loose matching is read from SearchADUsingStrictChecking in the settings rather
                // than from a parameter; only with it off, and with a non-empty display name, is a
                // display-name search tried.
                if (!this.m_SyncSettings.SearchADUsingStrictChecking && !string.IsNullOrWhiteSpace(groupRow.DisplayName))
                {
                    statusMessage = string.Format(@"THE GROUP ""{0}"" WAS NOT FOUND IN DOMAIN ""{1}"". AGGRESIVE SEARCH: NOW TRYING GROUP SEARCH BY DISPLAY NAME...", groupRow.DisplayName, domain.Name);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    foundGroupPrincipal = this.m_ADFunctions.FindGroupInDomainByDisplayName(domain, groupRow.DisplayName, ref foundGroupDirectoryEntry);
                    statusMessage = string.Format(@"THE GROUP ""{0}"" WAS NOT FOUND IN DOMAIN ""{1}"". FIND GROUP BY DISPLAY NAME FAILED.", groupRow.DisplayName, domain.Name);
                    if (this.m_SyncSettings.LogDetailLevel == LogDetailLevel.High)
                    {
                        Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, userLogger);
                    }

                    Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, debugLogger);
                }

                // Null result: logged as a warning to both loggers, and foundInDomain stays null.
                if (foundGroupPrincipal == null)
                {
                    statusMessage = string.Format(@"THE GROUP ""{0}"" WAS NOT FOUND IN DOMAIN ""{1}"". AUTO-BAILING FROM THE GROUP SEARCH OBJECT.", groupRow.DisplayName, domain.Name);
                    Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, debugLogger);
                }

                return foundGroupPrincipal;
            }
            catch (Exception ex)
            {
                Common.WriteToLog(SeverityLevel.Error, @"THE FOLLOWING EXCEPTION HAS OCCURRED IN " + c_CallingMethodName + ": " + ex.Message, c_CallingMethodName, debugLogger);
                throw;
            }
        }

        /// <summary>
        /// Finds a group in an active directory forest.
        /// </summary>
        /// <param name="groupRow">The group row.</param>
        /// <param name="userLogger">The user logger.</param>
        /// <param name="foundInDomain">The found in domain.</param>
        /// <param name="forest">The forest.</param>
        /// <param name="debugLogger">The debug logger.</param>
        public GroupPrincipal FindGroupInActiveDirectoryForest(ADGroupsAndUsersDS.CTCADGroupRow groupRow, EventLoggingDSFunctions userLogger, out Domain foundInDomain, Forest forest = null, EventLoggingDSFunctions debugLogger = null)
        {
            foundInDomain = null;
            Domain groupDomain = null;

            const string c_CallingMethodName = "FindGroupInActiveDirectoryForest";
            string statusMessage;

            try
            {
                GroupPrincipal foundGroupPrincipal = null;
                if (forest == null)
                {
                    forest = Forest.GetCurrentForest();
                }

                // The row's stored domain SID picks the first domain to try through
                // GetDomainBySID. If no domain in the forest has that SID, groupDomain stays null
                // and every domain is searched.
                statusMessage = string.Format("TRYING TO LOCATE DOMAIN FOR FOREST WITH SID: \"{0}\" IN FOREST \"{1}\" ...", groupRow.ADDomainSystemID, forest.Name);
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                groupDomain = this.m_ADFunctions.GetDomainBySID(groupRow.ADDomainSystemID, forest);
                if (groupDomain != null)
                {
                    statusMessage = string.Format("DOMAIN FOUND: \"{0}\" WITH SID \"{1}\" IN FOREST \"{2}\".", groupDomain.Name, groupRow.ADDomainSystemID, forest.Name);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    statusMessage = string.Format("SEARCHING IN CURRENT DOMAIN: {2}, FOR GROUP \"{0}\" BY ID {1}...", groupRow.DisplayName, groupRow.ADDomainSystemID, groupDomain.Name);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    foundGroupPrincipal = this.FindGroupInActiveDirectoryDomain(groupRow, userLogger, out foundInDomain, groupDomain, debugLogger);
                    if (foundGroupPrincipal != null)
                    {
                        return foundGroupPrincipal;
                    }
                }
                else
                {
                    statusMessage = string.Format("NO DOMAIN FOUND WITH SID \"{0}\" IN FOREST \"{1}\". NOW TRYING TO SEARCH FOR GROUP IN EVERY DOMAIN IN THE CURRENT FOREST...", groupRow.ADDomainSystemID, forest.Name);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                }

                foreach (Domain aDomain in forest.Domains)
                {
                    // Skips the domain already tried by SID; when none matched, groupDomain is
                    // null and no domain is skipped.
                    if (aDomain != groupDomain)
                    {
                        statusMessage = string.Format("SEARCHING IN CURRENT DOMAIN: {2}, FOR GROUP \"{0}\" BY ID {1}...", groupRow.DisplayName, groupRow.ADDomainSystemID, aDomain.Name);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        // foundInDomain is reassigned by each call, so after a full miss it is
                        // null.
                        foundGroupPrincipal = this.FindGroupInActiveDirectoryDomain(groupRow, userLogger, out foundInDomain, aDomain, debugLogger);
                        if (foundGroupPrincipal != null)
                        {
                            return foundGroupPrincipal;
                        }
                    }
                }

                return foundGroupPrincipal;
            }
            catch (Exception ex)
            {
                Common.WriteToLog(SeverityLevel.Error, @"THE FOLLOWING EXCEPTION HAS OCCURRED IN " + c_CallingMethodName + ": " + ex.Message, c_CallingMethodName, debugLogger);
                throw;
            }
        }

        /// <summary>
        /// Finds an AD-linked user in an active directory forest. The domain holding the user's domain SID is searched first, then every other domain in the forest.
        /// </summary>
        /// <param name="userRow">The user row.</param>
        /// <param name="userLogger">The user logger.</param>
        /// <param name="forest">The forest.</param>
        /// <param name="useStrictADChecking">if set to <c>true</c> [use strict ad checking].</param>
        /// <param name="debugLogger">The debug logger.</param>
        public UserPrincipal FindUserInActiveDirectoryForest(ADGroupsAndUsersDS.TELBEZOUserRow userRow, EventLoggingDSFunctions userLogger, Forest forest = null, bool useStrictADChecking = true, EventLoggingDSFunctions debugLogger = null)
        {
            const string callingMethodName = "FindUserInActiveDirectoryForest";

            // Only AD-linked rows are searched; an unlinked row returns null at once and nothing
            // is logged.
            if (!userRow.IsActiveDirectoryLinked)
            {
                return null;
            }

            string statusMessage;
            string newADSystemIDFound = null;

            try
            {
                UserPrincipal userPrincipal = null;
                DirectoryEntry userPrincipalDirectoryEntry = null;
                Domain domain = null;
                if (forest == null)
                {
                    forest = Forest.GetCurrentForest();
                }

                statusMessage = string.Format(@"TRYING TO LOCATE DOMAIN FOR FOREST WITH SID: ""{0}"" IN FOREST ""{1}"" ...", userRow.ADDomainSystemID, forest.Name);
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                // The stored domain SID selects the first domain; when it matches none, domain
                // stays null and the loop below searches every domain in the forest.
                domain = this.m_ADFunctions.GetDomainBySID(userRow.ADDomainSystemID, forest);
                if (domain != null)
                {
                    statusMessage = string.Format(@"SEARCHING ON SERVER (DOMAIN CONTROLLER) FOR USER ""{0}"" (""{1}"") USING SID AND SAM ACCOUNT NAME IN CURRENT DOMAIN: ""{2}""...", userRow.DisplayName, userRow.ADSamAccountName, domain.Name);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);

                    userPrincipal = this.m_ADFunctions.FindUserInDomain(domain, userRow.ADSamAccountName, userRow.ADSystemID, ref newADSystemIDFound, ref userPrincipalDirectoryEntry);
                    if (userPrincipal != null)
                    {
                        // A reported replacement SID is written to the row with Modified OR-ed in;
                        // the domain SID is kept because this domain already matches the stored
                        // domain SID.
                        if (!string.IsNullOrWhiteSpace(newADSystemIDFound))
                        {
                            statusMessage = string.Format(@"THE USER ""{0}"" WITH THIS SID HAS BEEN LOCATED IN THE AD DOMAIN: ""{1}"". THE NEW SID IS BEING CHANGED IN THE TELBEZO CACHE TABLES.", userRow.DisplayName, domain.Name);
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, userLogger);
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                            userRow.ADSystemID = newADSystemIDFound;
                            userRow.ChangeState = (int)ChangeStates.Modified | userRow.ChangeState;
                        }
                        else if (this.m_SyncSettings.LogDetailLevel == LogDetailLevel.High)
                        {
                            statusMessage = string.Format(@"THE USER ""{0}"", DOES NOT REQUIRE ANY CHANGES TO ITS SID.", userRow.DisplayName);
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, userLogger);
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                        }

                        return userPrincipal;
                    }

                    // With strict checking off and an email on the row, the first domain is also
                    // searched by email before moving on to the other domains.
                    if (!useStrictADChecking && !string.IsNullOrWhiteSpace(userRow.EmailAddress))
                    {
                        statusMessage = string.Format(@"THE USER ""{0}"" (""{1}"") WAS NOT FOUND IN DOMAIN ""{2}"". AGGRESIVE SEARCH: NOW TRYING FIND USER BY EMAIL ADDRESS ""{3}""...", new object[] { userRow.DisplayName, userRow.ADSamAccountName, domain.Name, userRow.EmailAddress });
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                        userPrincipal = this.m_ADFunctions.FindUserInDomainByEmailAddress(domain, userRow.EmailAddress, ref userPrincipalDirectoryEntry);
                        if (userPrincipal != null)
                        {
                            // A match by email stores the principal's SID on the row and ends
                            // the search.
                            newADSystemIDFound = userPrincipal.Sid.ToString();
                            if (this.m_SyncSettings.LogDetailLevel == LogDetailLevel.High)
                            {
                                statusMessage = string.Format(@"THE USER ""{0}"" WAS FOUND IN THE LOCAL DOMAIN BY EMAIL ADDRESS ""{1}"".", userRow.DisplayName, userRow.EmailAddress);
                                Common.WriteToLog(SeverityLevel.Warning, statusMessage, callingMethodName, userLogger);
                            }

                            // The comparison is ordinal and case-sensitive, unlike the
                            // case-insensitive SID comparison in CheckForChangesToUserRowFromAD;
                            // the row is changed only when the strings differ.
                            if (userRow.ADSystemID != newADSystemIDFound)
                            {
                                userRow.ADSystemID = newADSystemIDFound;
                                userRow.ChangeState = (int)ChangeStates.Modified | userRow.ChangeState;
                            }

                            return userPrincipal;
                        }
                    }
                }

                Domain aDomain;
                // Every domain in the forest is walked in enumeration order; the first match by
                // SAM account name and SID, or by email when allowed, ends the search.
                var values = forest.Domains.GetEnumerator();
                while (values.MoveNext())
                {
                    aDomain = (Domain)values.Current;
                    // Skips the domain already searched by domain SID; when none matched, domain
                    // is null and all domains are searched.
                    if (aDomain != domain)
                    {
                        statusMessage = string.Format(@"SEARCHING ON SERVER (DOMAIN CONTROLLER) FOR USER ""{0}"" (""{1}"") USING SID AND SAM ACCOUNT NAME IN CURRENT DOMAIN: ""{2}""...", userRow.DisplayName, userRow.ADSamAccountName, aDomain.Name);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                        userPrincipal = this.m_ADFunctions.FindUserInDomain(aDomain, userRow.ADSamAccountName, userRow.ADSystemID, ref newADSystemIDFound, ref userPrincipalDirectoryEntry);
                        if (userPrincipal != null)
                        {
                            if (!string.IsNullOrWhiteSpace(newADSystemIDFound))
                            {
                                statusMessage = string.Format(@"THE USER ""{0}"" WITH THIS SID HAS BEEN LOCATED IN THE AD DOMAIN: ""{1}"". THE NEW SID IS BEING CHANGED IN THE TELBEZO CACHE TABLES.", userRow.DisplayName, aDomain.Name);
                                Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, userLogger);
                                userRow.ADSystemID = newADSystemIDFound;
                                statusMessage = string.Format("ABOUT TO GET SID FOR DOMAIN: {0}", aDomain.Name);
                                Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                                // A match in another domain with a reported SID also updates the
                                // row's domain SID, but only when GetDomainSystemID returns a
                                // value; Modified is OR-ed in afterwards.
                                SecurityIdentifier newADDomainSystemID = this.m_ADFunctions.GetDomainSystemID(aDomain);
                                if (newADDomainSystemID != null)
                                {
                                    userRow.ADDomainSystemID = newADDomainSystemID.ToString();
                                }

                                userRow.ChangeState = (int)ChangeStates.Modified | userRow.ChangeState;
                            }
                            else
                            {
                                statusMessage = string.Format(@"THE USER ""{0}"" WITH THIS SID HAS BEEN LOCATED IN THE AD DOMAIN. NO CHANGES TO THE SID WERE DETECTED, AND NO CHANGES TO THE USER ROW WERE NEEDED.", userRow.DisplayName);
                                Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, userLogger);
                            }

                            return userPrincipal;
                        }

                        if (!useStrictADChecking && !string.IsNullOrWhiteSpace(userRow.EmailAddress))
                        {
                            statusMessage = string.Format(@"THE USER ""{0}"" (""{1}"") WAS NOT FOUND IN DOMAIN ""{2}"". AGGRESIVE SEARCH: NOW TRYING FIND USER BY EMAIL ADDRESS ""{3}""...", new object[] { userRow.DisplayName, userRow.ADSamAccountName, aDomain.Name, userRow.EmailAddress });
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, callingMethodName, debugLogger);
                            userPrincipal = this.m_ADFunctions.FindUserInDomainByEmailAddress(aDomain, userRow.EmailAddress, ref userPrincipalDirectoryEntry);
                            if (userPrincipal != null)
                            {
                                newADSystemIDFound = userPrincipal.Sid.ToString();
                                if (this.m_SyncSettings.LogDetailLevel == LogDetailLevel.High)
                                {
                                    statusMessage = string.Format(@"THE USER ""{0}"" WAS FOUND IN THE LOCAL DOMAIN BY EMAIL ADDRESS ""{1}"".", userRow.DisplayName, userRow.EmailAddress);
                                    Common.WriteToLog(SeverityLevel.Warning, statusMessage, callingMethodName, userLogger);
                                }

                                if (userRow.ADSystemID != newADSystemIDFound)
                                {
                                    userRow.ADSystemID = newADSystemIDFound;
                                    userRow.ChangeState = (int)ChangeStates.Modified | userRow.ChangeState;
                                }

                                return userPrincipal;
                            }
                        }
                    }
                }

                // A full miss is logged as a warning to the user log only.
                if (userPrincipal == null)
                {
                    statusMessage = string.Format(@"THE USER ""{0}"" WAS NOT FOUND IN THE AD FOREST. AUTO-BAILING FROM THE USER SEARCH OBJECT.", userRow.DisplayName);
                    Common.WriteToLog(SeverityLevel.Warning, statusMessage, callingMethodName, userLogger);
                }

                return userPrincipal;
            }
            catch (Exception ex)
            {
                Common.WriteToLog(SeverityLevel.Error, @"THE FOLLOWING EXCEPTION HAS OCCURRED IN " + callingMethodName + ": " + ex.Message, callingMethodName, debugLogger);
                throw;
            }
        }


        #endregion ACTIVE DIRECTORY METHODS



        #region Sync Cancel and Abort methods


        /// <summary>
        /// The should abort sync.
        /// </summary>
        /// <param name="currentProgressActionMessage">
        /// The current progress action message.
        /// </param>
        /// <param name="overallProgressPercentage">
        /// The overall progress percentage.
        /// </param>
        /// <param name="individualProgressMessage">
        /// The individual progress message.
        /// </param>
        /// <param name="individualProgressPercentage">
        /// The individual progress percentage.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool ShouldAbortSync(
            string currentProgressActionMessage,
            int? overallProgressPercentage,
            string individualProgressMessage,
            int? individualProgressPercentage)
        {
            // Returns false without raising any event while m_CancelSync is off: no progress
            // dialog was opened for this run, or the run's finally block has already reset it.
            if (!this.m_CancelSync)
            {
                return false;
            }

            // Null or empty messages leave the previous text in _eventArgs, which is how callers
            // update only the upper line or only the lower one.
            if (!string.IsNullOrEmpty(currentProgressActionMessage))
            {
                this._eventArgs.UpperProgressMessage = currentProgressActionMessage;
            }

            if (!string.IsNullOrEmpty(individualProgressMessage))
            {
                this._eventArgs.LowerProgressMessage = individualProgressMessage;
            }

            // _lastProgressUpdatePercentage mirrors only the lower (individual) percentage; the
            // upper one is written to the event args alone.
            if (individualProgressPercentage.HasValue)
            {
                this._lastProgressUpdatePercentage = individualProgressPercentage.Value;
                this._eventArgs.LowerProgressPercent = this._lastProgressUpdatePercentage;
            }

            if (overallProgressPercentage.HasValue)
            {
                this._eventArgs.UpperProgressPercent = overallProgressPercentage.Value;
            }

            // The progress event fires on every call while progress is on; a handler asks to
            // cancel by setting Cancel on this shared args object.
            this.FireResynchProgressEvent(this._eventArgs);

            // Once a cancel has been confirmed, every later call returns true right after raising
            // progress, so nested loops in the same run unwind as well.
            if (this.m_ShouldAbortSync)
            {
                return true;
            }

            // A cancel request is confirmed with a modal message box owned by the parent window,
            // which may be null. Answering No clears Cancel, sets AbortCancel and raises progress
            // again so the handler sees the request withdrawn, and the run continues.
            if (this._eventArgs.Cancel)
            {
                if (MessageBox.Show(this.WinFormsProgressDialogParentWindow, "Are you sure you would like to cancel this operation?", "Cancel Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    this._eventArgs.Cancel = false;
                    this._eventArgs.AbortCancel = true;
                    this.FireResynchProgressEvent(this._eventArgs);
                    return false;
                }

                // Answering Yes latches m_ShouldAbortSync and raises the completed event with
                // ResynchCanceled set; the caller's finally block raises it once more as the run
                // unwinds.
                this.m_ShouldAbortSync = true;

                var completedArgs = new ResynchCompletedEventArgs();
                completedArgs.ResynchCanceled = true;
                this.FireResynchCompletedEvent(completedArgs);
                return true;
            }

            return false;
        }
        #endregion



        #region Sync Common Code



        /// <summary>
        /// The check for changes to group row from ad.
        /// </summary>
        /// <param name="groupRow">
        /// The group row.
        /// </param>
        /// <param name="adGroup">
        /// The ad group.
        /// </param>
        /// <param name="userLogger">
        /// The user logger.
        /// </param>
        /// <param name="anyChangesMade">
        /// The any changes made.
        /// </param>
        /// <param name="adGroupKnownDomain">
        /// The ad group known domain.
        /// </param>
        /// <param name="debugLogger">
        /// The debug logger.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        internal void CheckForChangesToGroupRowFromAD(ADGroupsAndUsersDS.CTCADGroupRow groupRow, GroupPrincipal adGroup, EventLoggingDSFunctions userLogger, ref bool anyChangesMade, Domain adGroupKnownDomain = null, EventLoggingDSFunctions debugLogger = null)
        {
            const string c_CallingMethodName = "CheckForChangesToGroupRowFromAD";
            string statusMessage = null;

            // The null checks sit outside the try, log to both loggers and throw
            // ArgumentNullException with the log text as its parameter name.
            if (groupRow == null)
            {
                statusMessage = "CheckForChangesToGroupRowFromAD: groupRow is Nothing.";
                Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                throw new ArgumentNullException(statusMessage);
            }

            if (adGroup == null)
            {
                statusMessage = "CheckForChangesToGroupRowFromAD: adGroup is Nothing.";
                Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                throw new ArgumentNullException(statusMessage);
            }

            try
            {
                statusMessage = string.Format("ABOUT TO STRINGIFY STRINGS FOR GROUP: \"{0}\" WITH SAM ACCOUNT NAME: \"{1}\" (TELBEZO GROUP: \"{2}\")...", adGroup.Name, adGroup.SamAccountName, groupRow.DisplayName);
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);

                // A supplied domain is used as is; otherwise it is resolved from the principal.
                Domain adGroupForestDomain = adGroupKnownDomain;
                if (adGroupForestDomain == null)
                {
                    statusMessage = string.Format("ABOUT TO GET DOMAIN (FROM ADGROUP) FOR \"{0}\" WITH SAM ACCOUNT NAME: \"{1}\"...", adGroup.Name, adGroup.SamAccountName);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    adGroupForestDomain = this.m_ADFunctions.GetDomainForPrincipal(adGroup, null);
                }

                // When no domain can be resolved, an error is logged to both loggers and the row
                // is left unchanged without any exception.
                if (adGroupForestDomain == null)
                {
                    statusMessage = "CheckForChangesToGroupRowFromAD: Unable to match group with a known Active Directory forest domain for SAM Account Name of " + adGroup.SamAccountName + ". Group object will not be synched.";
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                }
                else
                {
                    if (groupRow.RowState == System.Data.DataRowState.Deleted)
                    {
                        groupRow.SetModified();
                    }

                    // These != comparisons are ordinal and case-sensitive, so a change only in
                    // letter case is copied and marked Modified, unlike the user refresh, which
                    // ignores case.
                    if (groupRow.ADSamAccountName != adGroup.SamAccountName)
                    {
                        statusMessage = string.Format(@"The group ""{0}"" SAM Account Name has been changed from ""{1}"" to ""{2}"".", groupRow.DisplayName, groupRow.ADSamAccountName, adGroup.SamAccountName);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        groupRow.ADSamAccountName = adGroup.SamAccountName;
                        groupRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }

                    statusMessage = string.Format("ABOUT TO GET SID FOR DOMAIN: {0}", adGroupForestDomain.Name);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    // The domain's SID string is compared with the stored ADDomainSystemID, so a
                    // group that moved domains gets the new domain SID and Modified.
                    string systemDomainGuid = m_ADFunctions.GetDomainSystemID(adGroupForestDomain).ToString();
                    if (groupRow.ADDomainSystemID != systemDomainGuid)
                    {
                        statusMessage = string.Format(@"THE DOMAIN ID FOR THE GROUP ""{0}"" HAS CHANGED TO SYSTEM DOMAIN ""{1}"".", groupRow.DisplayName, adGroupForestDomain.Name);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        groupRow.ADDomainSystemID = systemDomainGuid;
                        groupRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }

                    // A null or empty AD display name falls back to the SAM account name before
                    // comparing.
                    string displayName = adGroup.DisplayName ?? string.Empty;

                    if (string.IsNullOrWhiteSpace(displayName))
                    {
                        displayName = adGroup.SamAccountName;
                    }

                    if (groupRow.DisplayName != displayName)
                    {
                        statusMessage = string.Format(@"The display name for group ""{0}"" has changed to ""{1}"".", groupRow.DisplayName, displayName);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        groupRow.DisplayName = displayName;
                        groupRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }

                    // A null AD description is treated as an empty string, so null and empty
                    // compare equal.
                    string description = adGroup.Description ?? string.Empty;
                    if (groupRow.Description != description)
                    {
                        statusMessage = string.Format(@"The description for group ""{0}"" has changed from ""{1}"" to ""{2}"".", groupRow.DisplayName, groupRow.Description, description);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        groupRow.Description = description;
                        groupRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }
                }

            }
            catch (Exception ex)
            {
                Common.WriteToLog(SeverityLevel.Error, @"THE FOLLOWING EXCEPTION HAS OCCURRED IN " + c_CallingMethodName + ": " + ex.Message, c_CallingMethodName, debugLogger);
                throw;
            }
        }

        /// <summary>
        /// The sync user row.
        /// </summary>
        /// <param name="adGroupsAndUsersDS">
        /// The ad groups and users ds.
        /// </param>
        /// <param name="adUser">
        /// The ad user.
        /// </param>
        /// <param name="adUserKnownDomain">
        /// The ad user known domain.
        /// </param>
        /// <param name="userLogger">
        /// The user logger.
        /// </param>
        /// <param name="anyChangesMade">
        /// The any changes made.
        /// </param>
        /// <param name="userRowAlreadyExisted">
        /// The user row already existed.
        /// </param>
        /// <param name="debugLogger">
        /// The debug logger.
        /// </param>
        /// <returns>
        /// The <see cref="ADGroupsAndUsersDS.TELBEZOUserRow"/>.
        /// </returns>
        internal ADGroupsAndUsersDS.TELBEZOUserRow AddOrUpdateUser(ADGroupsAndUsersDS adGroupsAndUsersDS, UserPrincipal adUser, Domain adUserKnownDomain, EventLoggingDSFunctions userLogger, ref bool anyChangesMade, out bool userRowAlreadyExisted, EventLoggingDSFunctions debugLogger = null) =>
            this.SyncUserRow(adGroupsAndUsersDS, adUser, adUserKnownDomain, userLogger, ref anyChangesMade, out userRowAlreadyExisted, debugLogger);

        /// <summary>
        /// Maps one AD user principal to a TELBEZO user row: matched by SID first, then, for an
        /// unlinked row not yet processed, by any of the principal's email addresses, and otherwise
        /// added as a new Added row. It returns null when the principal has no primary email, or
        /// when an email match exists but auto-linking is off. AddOrUpdateUser simply forwards
        /// here. Every exception is logged and rethrown as a plain Exception carrying only the
        /// message.
        /// </summary>
        internal ADGroupsAndUsersDS.TELBEZOUserRow SyncUserRow(ADGroupsAndUsersDS adGroupsAndUsersDS, UserPrincipal adUser, Domain adUserKnownDomain, EventLoggingDSFunctions userLogger, ref bool anyChangesMade, out bool userRowAlreadyExisted, EventLoggingDSFunctions debugLogger = null)
        {
            const string c_CallingMethodName = "AddOrUpdateADUser";
            string statusMessage = null;

            // Defaults to true and becomes false only when a new row is added at the end.
            userRowAlreadyExisted = true;

            try
            {
                if (adGroupsAndUsersDS == null)
                {
                    statusMessage = "AddOrUpdateADUser_10: ADGroupsAndUsersDS is Nothing.";
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                    throw new ArgumentNullException(statusMessage);
                }

                if (adUser == null)
                {
                    statusMessage = "adUser is Nothing.";
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                    throw new ArgumentNullException(statusMessage);
                }

                DirectoryEntry foundUserPrincipalDirectoryEntry = null;
                statusMessage = string.Format("ABOUT TO GET ACCOUNT EMAIL ADDRESS FOR SAM ACCOUNT NAME: ({0}/{1})...", adUser.Name, adUser.Sid.ToString());
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                statusMessage = string.Format("ABOUT TO STRINGIFY STRINGS FOR SAM ACCOUNT NAME: ({0}/{1})...", adUser.DisplayName, adUser.SamAccountName);
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);

                // The primary email lookup may prompt the user to choose when
                // ShowPromptToSelectEmailFromMultiple is on. It can also fill
                // foundUserPrincipalDirectoryEntry through ref, which the name lookups for a new
                // row reuse instead of fetching the entry again.
                string emailAddress = this.m_ADFunctions.GetPrimaryEmailAddress(adUser, ref foundUserPrincipalDirectoryEntry, this.m_SyncSettings.ShowPromptToSelectEmailFromMultiple, true);

                if (string.IsNullOrWhiteSpace(emailAddress))
                {
                    statusMessage = string.Format("THE ACTIVE DIRECTORY USER \"{0}\" DOES NOT HAVE AN EMAIL ADDRESS ASSOCIATED WITH IT, AND THEREFORE WILL NOT BE SYNCHRONIZED WITH TELBEZO.", adUser.SamAccountName);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                    return null;
                }

                // The address is lower-cased before it is used to build a new row.
                emailAddress = emailAddress.ToLowerInvariant();
                statusMessage = string.Format("FOUND ACCOUNT EMAIL ADDRESS FOR PRINCIPAL: ({0}/{1})...", adUser.Name, emailAddress);
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);

                statusMessage = string.Format(@"LOOKING UP IF USER ""{0}"" ALREADY EXISTS USING SID...", emailAddress);
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                // An existing row is matched first by the principal's SID.
                ADGroupsAndUsersDS.TELBEZOUserRow userRow = adGroupsAndUsersDS.TELBEZOUser.FindByADSystemID(adUser.Sid.ToString());
                if (userRow != null)
                {
                    // A row flagged by the user pass of UpdateFromActiveDirectory is returned as
                    // is, without rereading AD. This method never sets the flag itself, so rows it
                    // adds or refreshes are processed again on each later call.
                    if (userRow.AlreadyUpdated)
                    {
                        return userRow;
                    }

                    statusMessage = string.Format(@"USER ""{0}"" ALREADY EXISTS, AND THE TELBEZO ACCOUNT RECORD IS BEING CORRECTED TO REFLECT THE CURRENT ACTIVE DIRECTORY ATTRIBUTES.", userRow.DisplayName, emailAddress);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);

                    // Rows that TELBEZO has disabled are returned for membership linking, but
                    // their fields are not refreshed.
                    if (!userRow.IsTELBEZOAccountEnabled)
                    {
                        statusMessage = string.Format(@"The AD User with SAMAccountName ""{1}"" cannot be synchronized with TELBEZO User, email ""{0}"", because TELBEZO has disabled the account. Disabled accounts cannot be synchronized or linked.", userRow.EmailAddress, adUser.SamAccountName);
                        Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                    }
                    else
                    {
                        statusMessage = string.Format(@"USER ""{0}"" ALREADY STATUS IS ENABLED. WILL START SEARCHING FOR CHANGES FORE THIS EXISTING USER...", userRow.EmailAddress);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        this.CheckForChangesToUserRowFromAD(userRow, adUser, userLogger, ref anyChangesMade, adUserKnownDomain, debugLogger);
                    }
                }
                else if (userRow == null)
                {
                    statusMessage = string.Format(@"DID NOT FIND AN EXISTING USER WITH SID. NOW TRYING TO LOOK FOR EXISTING USER ""{0}"" USING EMAIL ADDRESS ON ALL ACCOUNTS...", emailAddress, adUser.Name);
                    Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, debugLogger);
                    statusMessage = string.Format("ABOUT TO GET ALL EMAIL ADDRESSES FROM PRINCIPAL {0}/{1}...", adUser.Name, adUser.Sid.ToString());
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    // All the principal's addresses are tried in order; the first address matching
                    // a row that is neither flagged AlreadyUpdated nor AD-linked decides the
                    // outcome.
                    List<string> emailAddresses = this.m_ADFunctions.GetAllEmailAddresses(adUser, true, true);
                    statusMessage = string.Format("DONE GETTING ALL EMAIL ADDRESSES FROM PRINCIPAL {0}/{1}. {2} FOUND...", adUser.Name, adUser.Sid.ToString(), emailAddresses.Count.ToString());
                    foreach (string thisEmailAdress in emailAddresses)
                    {
                        ADGroupsAndUsersDS.TELBEZOUserRow foundUserRow = adGroupsAndUsersDS.TELBEZOUser.FindByEmailAddress(thisEmailAdress);
                        if ((foundUserRow != null) && !foundUserRow.AlreadyUpdated && !foundUserRow.IsActiveDirectoryLinked)
                        {
                            // With auto-linking off, an email match ends the search and returns
                            // null, so no new row is created for this principal and it gets no
                            // group link.
                            if (!this.m_SyncSettings.AutoLinkTELBEZOAccountsToUnlinkedADUsers)
                            {
                                statusMessage = string.Format(@"THE ACCOUNT FOR ""{0}"" WAS FOUND, BUT THE ADMINISTRATOR HAS NOT ACCEPTED TELBEZO'S SUGGESTION TO AUTOMATICALLY LINK TELBEZO USERS WITH AD USERS WHOSE RECORDS WERE NOT PREVIOUSLY LINKED ON THE PREVIOUS SYNCHRONIZATION.", thisEmailAdress, adUser.DisplayName);
                                Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, userLogger);
                                Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, debugLogger);
                                return null;
                            }

                            userRow = foundUserRow;
                            if (userRow.IsTELBEZOAccountEnabled)
                            {
                                statusMessage = string.Format(@"THE ACCOUNT FOR ""{0}"" WAS FOUND, AND AD USER ""{1}"" IS NOW BEING LINKED TO TELBEZO ACCOUNT.", userRow.EmailAddress, adUser.SamAccountName);
                                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, userLogger);
                                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                            }

                            // The row is returned even when LinkADUserToUserRow declined the link,
                            // for example for a disabled TELBEZO account.
                            this.LinkADUserToUserRow(adUser, userRow, userLogger, adUserKnownDomain, debugLogger);
                            return userRow;
                        }

                        // Logged for each address that did not lead to a link.
                        statusMessage = string.Format(@"THE APPLICATION COULD NOT FIND A MATCHING USER BY EMAIL ADDRESS FOR AD USER ""{0}"".", adUser.Name);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    }
                }

                // No SID or email match, so a new row is built. The AD disabled state becomes the
                // row's enabled value; when IsUserDisabled throws, a warning is logged and the
                // account is treated as enabled.
                if (userRow == null)
                {
                    bool accountIsDisabled = false;

                    try
                    {
                        statusMessage = string.Format(@"ABOUT TO CHECK DISABLED STATUS FOR USER ""{0}"" ({1})...", adUser.DisplayName, adUser.SamAccountName);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        accountIsDisabled = this.m_ADFunctions.IsUserDisabled(adUser);
                    }
                    catch
                    {
                        statusMessage = string.Format("Could not determine if the account \"{0}\" is enabled or disabled. Defaulting to enabled.", adUser.SamAccountName);
                        Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, debugLogger);
                    }

                    Domain systemDomain = adUserKnownDomain;
                    if (systemDomain == null)
                    {
                        statusMessage = string.Format("ABOUT TO GET DOMAIN FOR USER: {0}, SID: {1}...", adUser.Name, adUser.Sid.ToString());
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        systemDomain = this.m_ADFunctions.GetDomainForPrincipal(adUser, null);
                    }

                    if (systemDomain != null)
                    {
                        statusMessage = string.Format(@"ABOUT TO GET SID FOR DOMAIN: ""{0}""", systemDomain.Name);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        m_ADFunctions.GetDomainSystemID(systemDomain).ToString();
                    }

                    string displayName = adUser.DisplayName ?? string.Empty;
                    string description = adUser.Description ?? string.Empty;
                    string firstName = adUser.GivenName ?? string.Empty;
                    string lastName = adUser.Surname ?? string.Empty;

                    if (string.IsNullOrWhiteSpace(emailAddress))
                    {
                        statusMessage = string.Format("THE USER \"{0}\" WAS NOT SYNCHRONIZED BECAUSE THIS USER ACCOUNT IS NOT ASSIGNED AN EMAIL ADDRESS IN ACTIVE DIRECTORY.", adUser.SamAccountName);
                        Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                        return null;
                    }

                    // A missing given name, surname or display name is read from the raw directory
                    // attributes givenName, sn and displayName. The DirectoryEntry is fetched only
                    // once and reused; a missing attribute throws on index 0, which is logged to
                    // the debug log and leaves that value empty.
                    if (string.IsNullOrWhiteSpace(firstName))
                    {
                        try
                        {
                            if (foundUserPrincipalDirectoryEntry == null)
                            {
                                statusMessage = string.Format("ABOUT TO GET ACCOUNT EMAIL ADDRESS FOR SAM ACCOUNT NAME: ({0}/{1})...", adUser.Name, adUser.Sid.ToString());
                                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                                foundUserPrincipalDirectoryEntry = this.m_ADFunctions.GetDirectoryEntryForPrincipal(adUser);
                            }

                            firstName = foundUserPrincipalDirectoryEntry.Properties["givenName"][0].ToString();
                        }
                        catch (Exception ex)
                        {
                            Common.WriteToLog(SeverityLevel.Error, ex.Message, c_CallingMethodName, debugLogger);
                        }
                    }

                    if (string.IsNullOrWhiteSpace(lastName))
                    {
                        try
                        {
                            if (foundUserPrincipalDirectoryEntry == null)
                            {
                                statusMessage = string.Format("ABOUT TO GET ACCOUNT EMAIL ADDRESS FOR SAM ACCOUNT NAME: ({0}/{1})...", adUser.Name, adUser.Sid.ToString());
                                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                                foundUserPrincipalDirectoryEntry = this.m_ADFunctions.GetDirectoryEntryForPrincipal(adUser);
                            }

                            lastName = foundUserPrincipalDirectoryEntry.Properties["sn"][0].ToString();
                        }
                        catch (Exception ex)
                        {
                            Common.WriteToLog(SeverityLevel.Error, ex.Message, c_CallingMethodName, debugLogger);
                        }
                    }

                    if (string.IsNullOrWhiteSpace(displayName))
                    {
                        try
                        {
                            if (foundUserPrincipalDirectoryEntry == null)
                            {
                                statusMessage = string.Format("ABOUT TO GET ACCOUNT EMAIL ADDRESS FOR SAM ACCOUNT NAME: ({0}/{1})...", adUser.Name, adUser.Sid.ToString());
                                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                                foundUserPrincipalDirectoryEntry = this.m_ADFunctions.GetDirectoryEntryForPrincipal(adUser);
                            }

                            displayName = foundUserPrincipalDirectoryEntry.Properties["displayName"][0].ToString();
                        }
                        catch (Exception ex)
                        {
                            Common.WriteToLog(SeverityLevel.Error, ex.Message, c_CallingMethodName, debugLogger);
                        }
                    }

                    // Example: with no display name, given name "Ann" and surname "Lee" give "Ann
                    // Lee"; when either part is empty the SAM account name is used instead.
                    if (string.IsNullOrWhiteSpace(displayName))
                    {
                        if ((!string.IsNullOrWhiteSpace(firstName)) && (!string.IsNullOrWhiteSpace(lastName)))
                        {
                            displayName = string.Concat(firstName, " ", lastName);
                        }
                        else
                        {
                            displayName = adUser.SamAccountName;
                        }
                    }

                    // The domain SID stays empty when the principal's domain could not be
                    // resolved.
                    string adDomainSystemID = string.Empty;
                    if (systemDomain != null)
                    {
                        statusMessage = string.Format(@"ABOUT TO GET DOMAIN SID FOR SYSTEM DOMAIN: ""{0}""...", systemDomain.Name);
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                        adDomainSystemID = m_ADFunctions.GetDomainSystemID(systemDomain).ToString();
                    }
                    // The new row gets a fresh Guid ID, ChangeStates.Added, the user SID, domain
                    // SID, SAM account name, names, description and lower-cased email, with
                    // !accountIsDisabled and true as the last two values; anyChangesMade is set.
                    userRow = adGroupsAndUsersDS.TELBEZOUser.AddTELBEZOUserRow(Guid.NewGuid(), (int)ChangeStates.Added, adUser.Sid.ToString(), adDomainSystemID, adUser.SamAccountName, displayName, description, emailAddress, firstName, lastName, !accountIsDisabled, true);
                    userRowAlreadyExisted = false;
                    anyChangesMade = true;
                    statusMessage = string.Format(@"A NEW ACCOUNT FOR USER ""{0} ({1}/{2})"" HAS BEEN FOUND AND SCHEDULED TO BE ADDED TO THE TELBEZO DATABASE.", displayName, adUser.SamAccountName, emailAddress);
                    Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, debugLogger);
                }

                return userRow;
            }
            catch (Exception ex)
            {
                statusMessage = string.Format("{0} is terminating early due to the following exception: {1}", c_CallingMethodName, ex.Message);
                Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                // The original exception type and stack are not carried on; callers receive a
                // plain Exception whose message names this method and the original message.
                throw new Exception(statusMessage);
            }
        }

        /// <summary>
        /// The check for changes to user row from ad.
        /// </summary>
        /// <param name="userRow">
        /// The user row.
        /// </param>
        /// <param name="adUser">
        /// The ad user.
        /// </param>
        /// <param name="userLogger">
        /// The user logger.
        /// </param>
        /// <param name="anyChangesMade">
        /// The any changes made.
        /// </param>
        /// <param name="adUserKnownDomain">
        /// The ad user known domain.
        /// </param>
        /// <param name="debugLogger">
        /// The debug logger.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        internal void CheckForChangesToUserRowFromAD(ADGroupsAndUsersDS.TELBEZOUserRow userRow, UserPrincipal adUser, EventLoggingDSFunctions userLogger, ref bool anyChangesMade, Domain adUserKnownDomain = null, EventLoggingDSFunctions debugLogger = null)
        {
            const string c_CallingMethodName = "CheckForChangesToUserRowFromAD";
            string statusMessage = null;

            try
            {
                // Null arguments are checked inside the try, so the ArgumentNullException is
                // caught below and rethrown as a plain Exception with the wrapped message.
                if (userRow == null)
                {
                    statusMessage = "CheckForChangesToUserRowFromAD: userRow is Nothing.";
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                    throw new ArgumentNullException(statusMessage);
                }

                if (adUser == null)
                {
                    statusMessage = "adUser is Nothing.";
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                    throw new ArgumentNullException(statusMessage);
                }

                statusMessage = string.Format("ABOUT TO EVALUATE LINKABILITY FOR USER ACCOUNT ({0}/{1}/{2})...", adUser.Name, adUser.SamAccountName, userRow.EmailAddress);
                Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                // A supplied domain is used as is; otherwise it is resolved from the principal.
                Domain adUserForestDomain = adUserKnownDomain;
                if (adUserForestDomain == null)
                {
                    statusMessage = string.Format("LOOKING UP THE DOMAIN FOR PRINCIPAL {0} WITH SID: {1}, BECAUSE THIS WAS NOT SPECIFIED IN THE PARAMETERS...", adUser.Name, adUser.Sid.ToString());
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    adUserForestDomain = this.m_ADFunctions.GetDomainForPrincipal(adUser, null);
                }

                // When no domain can be resolved, an error is logged to both loggers and no field
                // on the row changes.
                if (adUserForestDomain == null)
                {
                    statusMessage = string.Format("The user account ({0}) is  not a member of any domain that was detected by TELBEZO. The account will not be synched.", adUser.SamAccountName);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                    Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                }
                else
                {
                    if (userRow.RowState == System.Data.DataRowState.Deleted)
                    {
                        userRow.SetModified();
                    }

                    statusMessage = string.Format("CHECKING FOR CHANGES TO USER ACCOUNT ({0}/{1})...", userRow.EmailAddress, adUser.SamAccountName);
                    if (this.m_SyncSettings.LogDetailLevel == LogDetailLevel.High)
                    {
                        Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, userLogger);
                    }

                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);

                    statusMessage = string.Format("ABOUT TO GET DIRECTORY ENTRY FOR PRINCIPAL: ({0}/{1})...", adUser.Name, adUser.Sid.ToString());
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    // The DirectoryEntry is fetched once here and shared with the email lookup and
                    // the given-name and surname fallbacks below.
                    DirectoryEntry userDirectoryEntry = this.m_ADFunctions.GetDirectoryEntryForPrincipal(adUser);

                    statusMessage = string.Format("ABOUT TO GET ACCOUNT EMAIL ADDRESS FOR PRINCIPAL: ({0}/{1})...", adUser.Name, adUser.Sid.ToString());
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    string emailAddress = this.m_ADFunctions.GetPrimaryEmailAddress(adUser, ref userDirectoryEntry, this.m_SyncSettings.ShowPromptToSelectEmailFromMultiple, true);

                    // Without a primary email in AD the method returns before touching any field,
                    // so SAM account name, SIDs, names and disabled state stay as they were.
                    if (string.IsNullOrWhiteSpace(emailAddress))
                    {
                        statusMessage = string.Format("The user account ({0}/{1}) does not have an email address in Active Directory and will not be synched.", userRow.EmailAddress, adUser.SamAccountName);
                        Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                        return;
                    }

                    emailAddress = emailAddress.ToLowerInvariant();

                    // A null SAM account name is filled and logged as an assignment. An existing
                    // one is compared case-insensitively, so a change only in letter case is not
                    // copied.
                    if (userRow.IsADSamAccountNameNull())
                    {
                        userRow.ADSamAccountName = adUser.SamAccountName;
                        userRow.ChangeState |= (int)ChangeStates.Modified;
                        statusMessage = string.Format(@"TELBEZO USER ACCOUNT ""{0}"" HAS BEEN ASSIGNED THE SAM ACCOUNT NAME ""{1}"".", userRow.EmailAddress, adUser.SamAccountName);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, debugLogger);
                        anyChangesMade = true;
                    }
                    else if (!userRow.ADSamAccountName.Equals(adUser.SamAccountName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        statusMessage = string.Format(@"TELBEZO USER ACCOUNT SAM ACCOUNT NAME, THE USER ""{0}"", HAS CHANGED FROM SAM ACCOUNT NAME: ""{1}"" TO ""{2}"".", userRow.EmailAddress, userRow.ADSamAccountName, adUser.SamAccountName);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, debugLogger);
                        userRow.ADSamAccountName = adUser.SamAccountName;
                        userRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }

                    // A null SID is filled silently; a different SID, compared case-insensitively,
                    // is logged to the user log and replaced.
                    if (userRow.IsADSystemIDNull())
                    {
                        userRow.ADSystemID = adUser.Sid.ToString();
                        userRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }
                    else if (!userRow.ADSystemID.Equals(adUser.Sid.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        statusMessage = string.Format(@"The user account ({0}) SID has changed from ""{1}"" to ""{2}"".", userRow.EmailAddress, userRow.ADSystemID, adUser.Sid.ToString());
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, userLogger);
                        userRow.ADSystemID = adUser.Sid.ToString();
                        userRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }

                    statusMessage = string.Format("ABOUT TO GET SID FOR DOMAIN: {0}", adUserForestDomain.Name);
                    Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                    // The domain SID string is compared case-insensitively with the stored one; a
                    // null value is filled silently, a different one is logged and replaced.
                    string systemDomainGuid = m_ADFunctions.GetDomainSystemID(adUserForestDomain).ToString();
                    if (userRow.IsADDomainSystemIDNull())
                    {
                        userRow.ADDomainSystemID = systemDomainGuid;
                        userRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }
                    else if (!userRow.ADDomainSystemID.Equals(systemDomainGuid, StringComparison.InvariantCultureIgnoreCase))
                    {
                        statusMessage = string.Format(@"The user account ({0}) TELBEZO User SID DOMAIN ID has changed to domain ""{1}"" and will be updated to accurately reflect where this account lives within the domain.", userRow.EmailAddress, adUserForestDomain.Name);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, debugLogger);
                        userRow.ADDomainSystemID = systemDomainGuid;
                        userRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }

                    // Null AD values become empty strings; empty given name and surname then fall
                    // back to the givenName and sn directory attributes, and a missing attribute
                    // is logged and left empty.
                    string displayName = adUser.DisplayName ?? string.Empty;
                    string description = adUser.Description ?? string.Empty;
                    string firstName = adUser.GivenName ?? string.Empty;
                    string lastName = adUser.Surname ?? string.Empty;
                    if (string.IsNullOrWhiteSpace(firstName))
                    {
                        try
                        {
                            firstName = userDirectoryEntry.Properties["givenName"][0].ToString();
                        }
                        catch (Exception ex)
                        {
                            statusMessage = string.Format(@"The active directory object called ""{0}"" is missing the ""firstName"" field: {1}", userDirectoryEntry.Name, ex.Message);
                            Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                        }
                    }

                    if (string.IsNullOrWhiteSpace(lastName))
                    {
                        try
                        {
                            lastName = userDirectoryEntry.Properties["sn"][0].ToString();
                        }
                        catch (Exception ex)
                        {
                            statusMessage = string.Format(@"The active directory object called ""{0}"" is missing the ""lastName"" field: {1}", userDirectoryEntry.Name, ex.Message);
                            Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                        }
                    }

                    // Example: with no AD display name, given name "Ann" and surname "Lee" give
                    // "Ann Lee"; otherwise the SAM account name is used. The result is not
                    // compared with or written to the row below.
                    if (string.IsNullOrWhiteSpace(displayName))
                    {
                        if ((!string.IsNullOrWhiteSpace(firstName)) && (!string.IsNullOrWhiteSpace(lastName)))
                        {
                            displayName = string.Concat(firstName, " ", lastName);
                        }
                        else
                        {
                            displayName = adUser.SamAccountName;
                        }
                    }

                    // Description, first name and last name are compared case-insensitively, so a
                    // change only in letter case in AD is not copied.
                    if (!userRow.Description.Equals(description, StringComparison.InvariantCultureIgnoreCase))
                    {
                        statusMessage = string.Format(@"The user account ({0}) Description has changed from ""{1}"" to ""{2}"".", userRow.EmailAddress, userRow.Description, description);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, debugLogger);
                        userRow.Description = description;
                        userRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }

                    if (!userRow.FirstName.Equals(firstName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        statusMessage = string.Format(@"The user account ({0}) firstName has changed from ""{1}"" to ""{2}"".", userRow.EmailAddress, userRow.FirstName, firstName);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, debugLogger);
                        userRow.FirstName = firstName;
                        userRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }

                    if (!userRow.LastName.Equals(lastName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        statusMessage = string.Format(@"The user account ({0}) lastName has changed from ""{1}"" to ""{2}"".", userRow.EmailAddress, userRow.LastName, lastName);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, debugLogger);
                        userRow.LastName = lastName;
                        userRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }

                    // The disabled check runs only for rows that TELBEZO still has enabled, so a
                    // row it already disabled is never flagged again.
                    if (userRow.IsTELBEZOAccountEnabled)
                    {
                        bool accountIsDisabled = false;
                        try
                        {
                            statusMessage = string.Format(@"ABOUT TO CHECK DISABLED STATUS FOR USER ""{0}"" ({1})...", adUser.DisplayName, adUser.SamAccountName);
                            Common.WriteToLog(SeverityLevel.Informational, statusMessage, c_CallingMethodName, debugLogger);
                            accountIsDisabled = this.m_ADFunctions.IsUserDisabled(adUser);
                        }
                        catch
                        {
                            statusMessage = string.Format("Could not determine if the account \"{0}\" is enabled or disabled. Defaulting to enabled.", adUser.SamAccountName);
                            Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, userLogger);
                            Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, debugLogger);
                        }

                        // A disabled AD user is flagged only when
                        // AutoDisableTELBEZOUserWhenADUserIsDisabled is on. The state is assigned,
                        // not OR-ed: ChangeState becomes DetectedAsDisabledInAD alone, dropping
                        // Added or Modified bits set earlier in this call, while the field values
                        // already written stay on the row.
                        if (accountIsDisabled && this.m_SyncSettings.AutoDisableTELBEZOUserWhenADUserIsDisabled)
                        {
                            statusMessage = string.Format(@"The user account ({0}/{1}) TELBEZO user account will be automatically flagged as disabled in this local machine's TELBEZO database and merge patches sent to subscribers.", userRow.EmailAddress, adUser.SamAccountName);
                            Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, userLogger);
                            Common.WriteToLog(SeverityLevel.Warning, statusMessage, c_CallingMethodName, debugLogger);
                            userRow.ChangeState = (int)ChangeStates.DetectedAsDisabledInAD;
                            anyChangesMade = true;
                        }
                    }

                    // The email check comes after the disabled flag, so a changed address ORs
                    // Modified back in. Example: a disabled user whose AD address changed ends
                    // with DetectedAsDisabledInAD plus Modified; without an address change it
                    // keeps DetectedAsDisabledInAD only.
                    if (!userRow.EmailAddress.Equals(emailAddress, StringComparison.InvariantCultureIgnoreCase))
                    {
                        statusMessage = string.Format(@"The user account EmailAddress has changed from ""{0}"" to ""{1}"".", userRow.EmailAddress, emailAddress);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, userLogger);
                        Common.WriteToLog(SeverityLevel.Notice, statusMessage, c_CallingMethodName, debugLogger);
                        userRow.EmailAddress = emailAddress;
                        userRow.ChangeState |= (int)ChangeStates.Modified;
                        anyChangesMade = true;
                    }
                }
            }
            catch (Exception ex)
            {
                statusMessage = string.Format("{0} is terminating early due to the following exception: {1}", c_CallingMethodName, ex.Message);
                Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, userLogger);
                Common.WriteToLog(SeverityLevel.Error, statusMessage, c_CallingMethodName, debugLogger);
                // The original exception type and stack are not carried on; callers receive a
                // plain Exception whose message names this method and the original message.
                throw new Exception(statusMessage);
            }
        }




        #endregion Sync Common Code


    }
}
