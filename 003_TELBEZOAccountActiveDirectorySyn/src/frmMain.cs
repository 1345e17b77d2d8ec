/*
 * Main window of an Active Directory synchronizer: it hosts a ctlADSynchronizer control and serves
 * as its IADSynchronizerClient, supplying login checks and publishing. When first shown, it checks
 * that a domain controller answers, runs the product-version check and signs the user in. It then
 * loads the stored groups and users into mOldSyncDS, rebinds the control and can resync from
 * Active Directory straight away. Toolbar handlers reload data, resync, publish, edit settings,
 * open help and sign out, and closing with unsaved changes offers to publish first. mOldSyncDS,
 * mTELBEZOUserID and mActiveDirectorySyncSettings are shared by every handler, so sign-in must
 * finish before loads and publishes use the user ID.
 */
using TELBEZO.Account.Data;
using TELBEZO.Account.Data.Models;
using TELBEZO.Accounts.Shared.Models;
using TELBEZO.Util.LoggingTools;
using TELBEZO.Authentication;
using TELBEZO.Authentication.Data;
using TELBEZO.Authentication.Enumerations;
using TELBEZO.Util.DebugTools;
using TELBEZO.Util.EncryptionTools;
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.DirectoryServices.AccountManagement;
using System.Diagnostics;
using System.Net;
using TELBEZO.Account.ActiveDirectory;
using StringTable;

namespace TELBEZO.Account.ActiveDirectory.Synchronizer
{
	/// <summary>
	/// Implements IADSynchronizerClient explicitly, so interface callers reach forwarding members
	/// while the form keeps its own private publish routine for use on close.
	/// </summary>
	internal class frmMain : Form, IADSynchronizerClient
	{

		//------------------------------------------------------------------------
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Hosted control that shows and edits the sync data; every load, resync and publish in
		/// this form goes through it.
		/// </summary>
		private ctlADSynchronizer ctlADSynchronizer1;
		public System.Windows.Forms.ToolStrip MainToolStrip;
		private System.Windows.Forms.ToolStripButton btnPublish;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton btnSettings;
		private System.Windows.Forms.ToolStripButton btnForceManualSync;
		private System.Windows.Forms.ToolStripButton btnGetData;
		private System.Windows.Forms.ToolStripButton btnHelp;
		private System.Windows.Forms.ToolStripButton btnSignOut;

		//------------------------------------------------------------------------
		private ADGroupsAndUsersDS mOldSyncDS;
		/// <summary>
		/// Settings used for loading, logging and resync; the same instance is handed to
		/// frmEditSettings and saved to the default file after the dialog returns.
		/// </summary>
		private ActiveDirectorySyncSettings mActiveDirectorySyncSettings;
		/// <summary>
		/// Stays Guid.Empty until sign-in in frmMain_Shown succeeds, so the constructor passes an
		/// empty ID to the control.
		/// </summary>
		private Guid mTELBEZOUserID = Guid.Empty;
		private string mTELBEZOUserEmail = "";
		/// <summary>
		/// Set whenever CheckForUpdates calls Close, so frmMain_Shown can end its startup sequence
		/// instead of carrying on against a closing form.
		/// </summary>
		private bool mClosedByUpdateCheck = false;

		//------------------------------------------------------------------------
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1823:Avoid unused private fields", Justification = "<Pending>")]
		private string mConfigFilePath = string.Empty;

		//------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public frmMain(ActiveDirectorySyncSettings settings,
			bool forceManualSync // ForceManualSync
		)
		{
			mConfigFilePath = String.Empty;

			try
			{
				InitializeComponent();
				// Sets the process-wide protocols that ServicePointManager-based HTTPS calls may
				// use, before any service call in this form is made.
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

				mConfigFilePath = Common.FindConfigFilePath();

				// Initialize the primary DataSet that holds all of our objects
				mOldSyncDS = new ADGroupsAndUsersDS();
				mOldSyncDS.Initialize(Common.GetStringResource76());

				// A null settings argument falls back to a default-valued object, so the rest of
				// the form never works with null settings.
				if (settings == null)
				{
					// Create a new in memory settings object with all default values.
					mActiveDirectorySyncSettings = new ActiveDirectorySyncSettings();
				}
				else
				{
					mActiveDirectorySyncSettings = settings;
				}

				// Writes the settings file only when none exists yet; any failure while saving is
				// swallowed, so startup continues with the in-memory settings.
				if (!System.IO.File.Exists(ActiveDirectorySyncSettingsDALFile.GetDefaultFileName()))
				{
					try
					{
						ActiveDirectorySyncSettingsDALFile.Save(mActiveDirectorySyncSettings, ActiveDirectorySyncSettingsDALFile.GetDefaultFileName());
					}
					catch
					{
					}
				}

				// The form passes itself as the client; the user ID is still Guid.Empty here and
				// is replaced once sign-in completes.
				this.ctlADSynchronizer1.Initialize(
					Common.GetStringResource76(),
					mOldSyncDS,
					mActiveDirectorySyncSettings,
					this,
					mTELBEZOUserID,
					forceManualSync);
			}
			catch (Exception ex)
			{
				// A failure during construction is shown in a dialog but not rethrown, so the form
				// object is still created.
				Common.ShowExceptionDialog(ex, StringResolver.GetString(2138), this);
			}
		}

		//------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private EventLoggingDS PublishChangesToTELBEZOAccounts(ADGroupsAndUsersDS syncData, Guid userID)
		{
			// Create a central place to work an logging error messages.
			EventLoggingDSFunctions el = new EventLoggingDSFunctions(Common.GetEventLogSourceName(), true, false, false);

			string sMethod = StringResolver.GetString(2186);
			string sMessage = StringResolver.GetString(2244);

			try
			{
				Common.LogEvent(SeverityLevel.Startup, sMessage, sMethod, el);

				DataSet ds = (DataSet)syncData;
				// Mark all the rows in the ads as unchanged so
				// their current values are their original values
				// for update comparison below.
				ds.AcceptChanges();

				// Passes el so the import adds its events to the same log this method returns.
				TELBEZOAccountsLink.StartImportUsers(userID, syncData, el, false);

				// Reloads with mTELBEZOUserID rather than the userID parameter and replaces
				// mOldSyncDS, so later publishes and the close prompt work from freshly stored
				// data.
				mOldSyncDS = TELBEZOAccountsLink.LoadGroupsAndUsers(mTELBEZOUserID, el, mActiveDirectorySyncSettings);

				// Rebind to the updated data.
				ctlADSynchronizer1.RebindToUpdatedData(mOldSyncDS, true);

				return el.EventLoggingDS;
			}
			catch (Exception e)
			{
				sMessage = string.Format(StringResolver.GetString(2308), e.Message);
				Common.LogEvent(SeverityLevel.Exception, sMessage, sMethod, el);

				// Both paths return the log instead of throwing, so callers judge success by its
				// Exception and Error counts, as frmMain_FormClosing does.
				return el.EventLoggingDS;
			}
		}

		//------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		EventLoggingDS IADSynchronizerClient.PublishChangesToTELBEZOAccounts(ADGroupsAndUsersDS syncData, Guid userID)
		{
			// Forwards to the private method, so interface callers and the close-time publish
			// share one code path.
			return PublishChangesToTELBEZOAccounts(syncData, userID);
		}

		//------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		bool IADSynchronizerClient.TestTELBEZOAccountsLogin(string email, string password, out Guid telbezoUserID, out string message)
		{
			// Only validates the given credentials; mTELBEZOUserID is untouched and is set solely
			// by the sign-in flow in frmMain_Shown.
			return TELBEZOAccountsLink.TryValidateLogin(email, password, out telbezoUserID, out message);
		}

		//------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CheckForUpdates(EventLoggingDSFunctions el)
		{
			string sMessage;
			string sMethod = StringResolver.GetString(2354);

			ProductVersionInfo pvi = null;

			try
			{
				// A failed version lookup is fatal: the error is logged and shown, the form
				// closes, and mClosedByUpdateCheck tells frmMain_Shown to stop.
				pvi = TELBEZOAccountsLink.CheckProductVersion();
			}
			catch (Exception e)
			{
				sMessage = string.Format(StringResolver.GetString(2388), ExceptionFunctions.TELBEZOGetDisplayMessage(e, true));
				Common.LogEvent(SeverityLevel.Exception, sMessage, sMethod, el);

				sMessage = sMessage + Environment.NewLine + Environment.NewLine + StringResolver.GetString(2600);
				MessageBox.Show(this, sMessage, StringResolver.GetString(2668), MessageBoxButtons.OK, MessageBoxIcon.Error);

				mClosedByUpdateCheck = true;
				Close();
				return;
			}

			bool bUpdate = false;
			bool bForce = false;
			// Nothing happens when pvi is current. Below MinVersionRequired the update is forced:
			// declining closes the app, and accepting sets bForce so a cancelled download closes
			// it too. At or above the minimum, declining just continues. Example: running 2.0 with
			// minimum 2.1 takes the forced branch, and running 2.1 with minimum 2.1 and latest 2.2
			// takes the optional one.
			if (!pvi.IsLatest)
			{
				if (Common.GetProductVersion() < pvi.MinVersionRequired)
				{
					// Check minimum required version.
					if (MessageBox.Show(this, pvi.Message + StringResolver.GetString(2700), StringResolver.GetString(2758), MessageBoxButtons.YesNo,
						MessageBoxIcon.Exclamation) == DialogResult.No)
					{
						MessageBox.Show(this, StringResolver.GetString(2792), StringResolver.GetString(2950), MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						mClosedByUpdateCheck = true;
						Close();
					}
					else
					{
						bForce = true;
						bUpdate = true;
					}
				}
				else
				{
					// Check latest version.
					if (MessageBox.Show(this, pvi.Message + StringResolver.GetString(2700), StringResolver.GetString(2990), MessageBoxButtons.YesNo,
						MessageBoxIcon.Question) == DialogResult.Yes)
					{
						bUpdate = true;
					}
				}

				if (bUpdate)
				{
					// Any dialog result other than Cancel is treated as a finished download: the
					// user is told, the downloaded file is started and this form closes.
					ProductDownloadInfo pdi = TELBEZOAccountsLink.GetProductDownloadInfo();
					frmDownloadUpdate f = new frmDownloadUpdate(pdi.DownloadUri, pdi.FileName);
					DialogResult dr = f.ShowDialog(this);

					if (dr == DialogResult.Cancel)
					{
						if (bForce)
						{
							MessageBox.Show(this, StringResolver.GetString(2792), StringResolver.GetString(2950), MessageBoxButtons.OK,
								MessageBoxIcon.Error);
							mClosedByUpdateCheck = true;
							Close();
						}
					}
					else
					{
						MessageBox.Show(this, StringResolver.GetString(3026), StringResolver.GetString(3196), MessageBoxButtons.OK, MessageBoxIcon.Information);

						Process.Start(f.localFilePath);
						mClosedByUpdateCheck = true;
						Close();
					}
				}
			}
		}


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void frmMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs args)
		{
			try
			{
				// Closing with unsaved changes asks Yes/No/Cancel. Cancel keeps the form open and
				// No closes without publishing. Yes publishes mOldSyncDS and keeps the form open,
				// after showing the report, only when the publish log holds any Exception or Error
				// event.
				if (ctlADSynchronizer1.ChangesHaveBeenMade())
				{
					switch (MessageBox.Show(this, StringResolver.GetString(3236),
						StringResolver.GetString(3346), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
					{
						case DialogResult.Cancel:
							args.Cancel = true;
							break;
						case DialogResult.Yes:
							EventLoggingDS pel = PublishChangesToTELBEZOAccounts(mOldSyncDS, mTELBEZOUserID);
							if (pel != null && (pel.GetEventCount(SeverityLevel.Exception) > 0 || pel.GetEventCount(SeverityLevel.Error) > 0))
							{
								frmEventLoggingDSReport frm_pub = new frmEventLoggingDSReport(Common.GetEventLogSourceName(), pel, null, true, null, null);
								frm_pub.ShowDialog(this);
								args.Cancel = true;
							}
							break;
						case DialogResult.No:
							break;
					}
				}
			}
			catch (Exception e)
			{
				// args.Cancel keeps whatever value it had when the exception was thrown.
				Common.ShowExceptionDialog(e, StringResolver.GetString(3382), this);
			}
		}

		/// <summary>
		/// Startup sequence run once the window is visible. It is async void so the awaited sign-in
		/// keeps the UI responsive, and each failing stage closes the form and returns. The finally
		/// block saves the log on every outcome, including those early returns.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private async void frmMain_Shown(object sender,
			System.EventArgs args // No events
		)
		{
			string sMethod = StringResolver.GetString(14192);
			string sMessage = String.Empty;

			EventLoggingDSFunctions el = new EventLoggingDSFunctions(Common.GetEventLogSourceName(), true, false, false);

			try
			{
				// Make sure we're in good health before attempting anything else!
				btnSignOut.Visible = false;
				Text = Common.GetApplicationTitle() + StringResolver.GetString(14226);
				Exception dce = null;
				Exception si_ex = null;
				// Domain controller reachability is checked first; whether dce was filled picks
				// between a message carrying dce.Message and a generic one.
				bool DCAlive = Common.
					GetDirectoryFunctions().
						IsAnyDomainControllerAlive(ref dce, null);

				if (DCAlive == false)
				{
					if (dce != null)
					{
						sMessage = string.Format(StringResolver.GetString(14244), dce.Message);
						Common.LogEvent(SeverityLevel.Exception, sMessage, sMethod, el);
						si_ex = new Exception(sMessage, dce);
					}
					else
					{
						si_ex = new Exception(StringResolver.GetString(14472));
						Common.LogEvent(SeverityLevel.Exception, si_ex.Message, sMethod, el);
					}
					Common.ShowExceptionDialog(si_ex, StringResolver.GetString(14696), this);
					
					Close();
					return;
				}

				Common.LogEvent(SeverityLevel.Startup, StringResolver.GetString(14722), sMethod, el);

				// Close does not stop this method, so the flag is checked to end startup after
				// CheckForUpdates has closed the form.
				CheckForUpdates(el);
				if (mClosedByUpdateCheck)
				{
					return;
				}

				bool bLoggedIn = false;

				try
				{
					Common.LogEvent(SeverityLevel.Startup, StringResolver.GetString(14828), sMethod, el);

					// The body either sets bLoggedIn or returns, so the loop runs at most once.
					while (!bLoggedIn)
					{
						// Reset things to defaults since we don't allow login name or password any longer in deference to the TELBEZO Authorization process
						mTELBEZOUserID = Guid.Empty;

						// Awaiting resumes on the UI thread, so the buttons and control can be
						// updated directly afterwards.
						var result = await Common.GetAuthenticationTools().SignInAsync(AuthenticationMethod.TELBEZOAccounts);
						if (!result.Succeeded)
						{
							this.Close();
							Common.LogEvent(SeverityLevel.Error, StringResolver.GetString(14952), sMethod, el);
							return;
						}

						btnSignOut.Visible = true;
						// Casts LoggedInUser to TelbezoUser; an object of another type would throw
						// InvalidCastException, which the catch below reports before closing.
						sMessage = string.Format(StringResolver.GetString(15050), ((TelbezoUser)result.LoggedInUser).Id);
						Common.LogEvent(SeverityLevel.SuccessDetail, sMessage, sMethod, el);

						// Only support a user Id in this context where you have to sign in / out manually. This will never be used from cursory sync
						// where a unique, unattended calling client / machine applic ID is used.
						mTELBEZOUserID = ((TelbezoUser)result.LoggedInUser).Id;
						mTELBEZOUserEmail = ((TelbezoUser)result.LoggedInUser).Email;
						// The control gets the real ID here, replacing the Guid.Empty it received
						// in the constructor.
						ctlADSynchronizer1.TELBEZOUserID = mTELBEZOUserID;

						bLoggedIn = true;
					}
				}
				catch (Exception ex)
				{
					if (bLoggedIn == false)
					{
						sMessage = String.Format(StringResolver.GetString(15230), ex.Message);
						Common.LogEvent(SeverityLevel.Exception, sMessage, sMethod, el);
						MessageBox.Show(this, sMessage, StringResolver.GetString(15454), MessageBoxButtons.OK, MessageBoxIcon.Error);
						this.Close();
						return;
					}
				}

				try
				{
					// Exception events are checked before Error events, and either one shows the
					// same report. Startup continues in both cases, and the counts cover
					// everything logged to el so far.
					mOldSyncDS = TELBEZOAccountsLink.LoadGroupsAndUsers(mTELBEZOUserID, el, mActiveDirectorySyncSettings);
					if (el.EventLoggingDS.GetEventCount(SeverityLevel.Exception) > 0)
					{
						TELBEZO.Util.LoggingTools.frmEventLoggingDSReport frm_rpt = new TELBEZO.Util.LoggingTools.frmEventLoggingDSReport(Common.GetEventLogSourceName(), el.EventLoggingDS,
						null,true,null,null);
						frm_rpt.ShowDialog(this);
						
					}
					else if (el.EventLoggingDS.GetEventCount(SeverityLevel.Error) > 0)
					{
						TELBEZO.Util.LoggingTools.frmEventLoggingDSReport frm_rpt = new TELBEZO.Util.LoggingTools.frmEventLoggingDSReport(Common.GetEventLogSourceName(), el.EventLoggingDS, null, true, null, null);
						frm_rpt.ShowDialog(this);
					}
				}
				catch (Exception e)
				{
					sMessage = String.Format(StringResolver.GetString(15480), e.Message);
					Common.LogEvent(SeverityLevel.Exception, sMessage, sMethod, el);
					Common.ShowExceptionDialog(e, StringResolver.GetString(15588), this);
				}

				// Runs even when the load threw; mOldSyncDS then keeps the set created in the
				// constructor.
				ctlADSynchronizer1.RebindToUpdatedData(mOldSyncDS, true);

				// When enabled, resyncs from Active Directory right after loading and merges the
				// returned log into el, so it is saved with the startup log before the rebind.
				if (mActiveDirectorySyncSettings.UIAutomaticResynchOnStartup)
				{
					Common.LogEvent(SeverityLevel.Startup, StringResolver.GetString(15674), sMethod, el);

					EventLoggingDS nel = ctlADSynchronizer1.UpdateFromActiveDirectory(true);
					if (nel != null)
					{
						el.EventLoggingDS.Merge(nel);
					}

					Common.LogEvent(SeverityLevel.Startup, StringResolver.GetString(15776), sMethod, el);

					ctlADSynchronizer1.RebindToUpdatedData(mOldSyncDS, false);
				}
			}
			catch (Exception e)
			{
				// Any other failure is shown both as an exception dialog and as a message box,
				// then logged, and the form closes.
				Common.ShowExceptionDialog(e, StringResolver.GetString(15900), this);
				MessageBox.Show(this, StringResolver.GetString(15944), StringResolver.GetString(16070), MessageBoxButtons.OK, MessageBoxIcon.Error);

				sMessage = string.Format(StringResolver.GetString(16100), e.Message);
				Common.LogEvent(SeverityLevel.Exception, sMessage, sMethod, el);
				Close();
			}
			finally
			{
				// Job's done

				// Save the log file.
				Common.SaveLogFile(mActiveDirectorySyncSettings, el, StringResolver.GetString(16168));
			}
		}


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnForceManualSync(object sender, System.EventArgs args)
		{
			try
			{
				// The returned log is discarded here, unlike the startup resync, which merges it
				// into el.
				ctlADSynchronizer1.UpdateFromActiveDirectory(false);
			}
			catch (Exception e)
			{
				Common.ShowExceptionDialog(e, StringResolver.GetString(3418), this);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnPublish(object sender, System.EventArgs args)
		{
			try
			{
				// The confirmation includes the email stored at sign-in and appears only if the
				// publish call does not throw.
				ctlADSynchronizer1.PublishChangesToTELBEZOAccounts();
				MessageBox.Show(StringResolver.GetString(3496) + mTELBEZOUserEmail + StringResolver.GetString(3632));
			}
			catch (Exception exc)
			{
				Common.ShowExceptionDialog(exc, StringResolver.GetString(3696), this);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnEditSettings(object sender, System.EventArgs args)
		{
			try
			{
				frmEditSettings f = new frmEditSettings(mActiveDirectorySyncSettings, this);

				// Cancel leaves the file untouched; any other result saves the settings object to
				// the default file.
				if (f.ShowDialog(this) == DialogResult.Cancel)
				{
					return;
				}

				string sFilename = ActiveDirectorySyncSettingsDALFile.GetDefaultFileName();

				ActiveDirectorySyncSettingsDALFile.Save(mActiveDirectorySyncSettings, sFilename);
			}
			catch (Exception e)
			{
				Common.ShowExceptionDialog(e, StringResolver.GetString(3792), this);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnGetData(object sender, System.EventArgs args)
		{
			EventLoggingDSFunctions el = null;
			try
			{
				// Reloading replaces the current data, so unsaved edits need confirmation; the
				// default button is No.
				if (ctlADSynchronizer1.ChangesHaveBeenMade())
				{
					if (MessageBox.Show(this, StringResolver.GetString(3826), StringResolver.GetString(4074), MessageBoxButtons.YesNo, MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button2) == DialogResult.No)
					{
						return;
					}
				}

				Cursor.Current = Cursors.WaitCursor;
				Cursor.Show();

				el = new EventLoggingDSFunctions(Common.GetEventLogSourceName(), true, false, false);

				// Replaces mOldSyncDS with freshly loaded data, which both the close prompt and
				// later publishes then use.
				mOldSyncDS = TELBEZOAccountsLink.LoadGroupsAndUsers(mTELBEZOUserID, el, mActiveDirectorySyncSettings);

				// Rebind to the updated data.
				ctlADSynchronizer1.RebindToUpdatedData(mOldSyncDS, true);

				// The log is saved before choosing which result to show; only Exception events
				// lead to the report, so Error events alone still end with the information
				// message.
				Common.SaveLogFile(mActiveDirectorySyncSettings, el, StringResolver.GetString(4118));

				Cursor.Current = Cursors.Default;
				Cursor.Show();

				if (el.EventLoggingDS.GetEventCount(SeverityLevel.Exception) > 0)
				{
					EventLoggingDS df = el.EventLoggingDS;
					frmEventLoggingDSReport frm_rpt = new frmEventLoggingDSReport(Common.GetEventLogSourceName(), df, null, true, null, null);
					frm_rpt.ShowDialog(this);
					return;
				}
				else
				{
					MessageBox.Show(this, StringResolver.GetString(4180), StringResolver.GetString(4416), MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch (Exception e)
			{
				Common.ShowExceptionDialog(e, StringResolver.GetString(4462), this);
			}
			finally
			{
				// Restores the cursor on every path, including the early return and exceptions.
				Cursor.Current = Cursors.Default;
				Cursor.Show();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnHelp(object sender, System.EventArgs args)
		{
			try
			{
				// Starts the target named by the resource string through the shell; a failure is
				// shown rather than thrown.
				Process.Start(StringResolver.GetString(4562));
			}
			catch (Exception e)
			{
				Common.ShowExceptionDialog(e, StringResolver.GetString(4662), this);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void frmMain_Resize(object sender, System.EventArgs args)
		{
			// Keeps the control 90 pixels shorter and 20 pixels narrower than the form, so a
			// 1000×600 form gives a 980×510 control.
			ctlADSynchronizer1.Height = (this.Height - 90);
			ctlADSynchronizer1.Width = (this.Width - 20);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private async void OnSignOut(object sender,
			System.EventArgs args // No events
		)
		{
			try
			{
				// Signs out, pauses one second on the UI thread, then closes; Close still raises
				// frmMain_FormClosing and its unsaved-changes prompt.
				await Common.GetAuthenticationTools().SignOutAsync();
				System.Threading.Thread.Sleep(1000);
				Close();
			}
			catch (Exception ex)
			{
				Common.ShowExceptionDialog(ex, StringResolver.GetString(16200), this);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the toolbar and control, wires the Click, FormClosing, Shown and Resize handlers,
		/// and gives the control a default settings object before the constructor hands the real
		/// settings to Initialize. The get-data and manual-sync buttons and the separator start
		/// hidden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
			ActiveDirectorySyncSettings activeDirectorySyncSettings1 = new ActiveDirectorySyncSettings();
			this.MainToolStrip = new System.Windows.Forms.ToolStrip();
			this.btnGetData = new System.Windows.Forms.ToolStripButton();
			this.btnForceManualSync = new System.Windows.Forms.ToolStripButton();
			this.btnPublish = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnSettings = new System.Windows.Forms.ToolStripButton();
			this.btnHelp = new System.Windows.Forms.ToolStripButton();
			this.btnSignOut = new System.Windows.Forms.ToolStripButton();
			this.ctlADSynchronizer1 = new ctlADSynchronizer();
			this.MainToolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainToolStrip
			// 
			this.MainToolStrip.BackColor = System.Drawing.Color.White;
			this.MainToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.MainToolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.MainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.btnGetData,
				this.btnForceManualSync,
				this.btnPublish,
				this.toolStripSeparator1,
				this.btnSettings,
				this.btnHelp,
				this.btnSignOut});
			this.MainToolStrip.Location = new System.Drawing.Point(0, 0);
			this.MainToolStrip.Name = StringResolver.GetString(4726);
			this.MainToolStrip.Padding = new System.Windows.Forms.Padding(0);
			this.MainToolStrip.Size = new System.Drawing.Size(969, 27);
			this.MainToolStrip.TabIndex = 0;
			this.MainToolStrip.Text = StringResolver.GetString(4726);
			// 
			// btnGetData
			// 
			this.btnGetData.Image = ((System.Drawing.Image)(resources.GetObject(StringResolver.GetString(4750))));
			this.btnGetData.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnGetData.Name = StringResolver.GetString(4818);
			this.btnGetData.Size = new System.Drawing.Size(191, 24);
			this.btnGetData.Text = StringResolver.GetString(4874);
			this.btnGetData.ToolTipText = StringResolver.GetString(4930);
			this.btnGetData.Visible = false;
			this.btnGetData.Click += new System.EventHandler(this.OnGetData);
			// 
			// btnForceManualSync
			// 
			this.btnForceManualSync.Image = ((System.Drawing.Image)(resources.GetObject(StringResolver.GetString(5038))));
			this.btnForceManualSync.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnForceManualSync.Name = StringResolver.GetString(5084);
			this.btnForceManualSync.Size = new System.Drawing.Size(185, 24);
			this.btnForceManualSync.Text = StringResolver.GetString(5118);
			this.btnForceManualSync.ToolTipText = StringResolver.GetString(5178);
			this.btnForceManualSync.Visible = false;
			this.btnForceManualSync.Click += new System.EventHandler(this.OnForceManualSync);
			// 
			// btnPublish
			// 
			this.btnPublish.Image = ((System.Drawing.Image)(resources.GetObject(StringResolver.GetString(5306))));
			this.btnPublish.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnPublish.Name = StringResolver.GetString(5368);
			this.btnPublish.Size = new System.Drawing.Size(161, 24);
			this.btnPublish.Text = StringResolver.GetString(5418);
			this.btnPublish.ToolTipText = StringResolver.GetString(5468);
			this.btnPublish.Click += new System.EventHandler(this.OnPublish);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = StringResolver.GetString(5592);
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
			this.toolStripSeparator1.Visible = false;
			// 
			// btnSettings
			// 
			this.btnSettings.Image = ((System.Drawing.Image)(resources.GetObject(StringResolver.GetString(5632))));
			this.btnSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnSettings.Name = StringResolver.GetString(5668);
			this.btnSettings.Size = new System.Drawing.Size(73, 24);
			this.btnSettings.Text = StringResolver.GetString(5692);
			this.btnSettings.ToolTipText = StringResolver.GetString(5710);
			this.btnSettings.Click += new System.EventHandler(this.OnEditSettings);
			// 
			// btnHelp
			// 
			this.btnHelp.Image = ((System.Drawing.Image)(resources.GetObject(StringResolver.GetString(5818))));
			this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnHelp.Name = StringResolver.GetString(5848);
			this.btnHelp.Size = new System.Drawing.Size(56, 24);
			this.btnHelp.Text = StringResolver.GetString(5866);
			this.btnHelp.Click += new System.EventHandler(this.OnHelp);
			// 
			// btnSignOut
			// 
			this.btnSignOut.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.btnSignOut.Image = ((System.Drawing.Image)(resources.GetObject(StringResolver.GetString(5878))));
			this.btnSignOut.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnSignOut.Name = StringResolver.GetString(5918);
			this.btnSignOut.Size = new System.Drawing.Size(75, 24);
			this.btnSignOut.Text = StringResolver.GetString(5946);
			this.btnSignOut.Click += new System.EventHandler(this.OnSignOut);
			// 
			// ctlADSynchronizer1
			// 
			activeDirectorySyncSettings1.AddUsersDisabledInActiveDirectory = false;
			activeDirectorySyncSettings1.AllowUnattendedResync = true;
			activeDirectorySyncSettings1.AutoDeleteLogFiles = true;
			activeDirectorySyncSettings1.AutoDisableTELBEZOUserWhenADUserIsDeleted = true;
			activeDirectorySyncSettings1.AutoDisableTELBEZOUserWhenADUserIsDisabled = true;
			activeDirectorySyncSettings1.AutoLinkTELBEZOAccountsToUnlinkedADUsers = false;
			activeDirectorySyncSettings1.DeleteLogFilesOlderThanDays = 14;
			activeDirectorySyncSettings1.GenerateADSynchRealTimeDebugLog = false;
			activeDirectorySyncSettings1.LogDetailLevel = LogDetailLevel.Normal;
			activeDirectorySyncSettings1.LogFilesFolder = StringResolver.GetString(5966);
			activeDirectorySyncSettings1.SaveLogFiles = true;
			activeDirectorySyncSettings1.SearchADUsingStrictChecking = true;
			activeDirectorySyncSettings1.SearchAllDomainsInCurrentForest = true;
			activeDirectorySyncSettings1.SettingsVersion = 1;
			activeDirectorySyncSettings1.ShowProgressDialogs = true;
			activeDirectorySyncSettings1.ShowPromptToSelectEmailFromMultiple = false;
			activeDirectorySyncSettings1.UIAutomaticResynchOnStartup = true;
			activeDirectorySyncSettings1.UIShowLegendOnStartup = false;
			activeDirectorySyncSettings1.UIShowProcessingLogs = true;
			activeDirectorySyncSettings1.UnattendedLoginEncryptedPassword = "";
			activeDirectorySyncSettings1.UnattendedLoginUserEmailAddress = "";
			this.ctlADSynchronizer1.ActiveDirectorySyncSettings = activeDirectorySyncSettings1;
			this.ctlADSynchronizer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.ctlADSynchronizer1.AutoSize = true;
			this.ctlADSynchronizer1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ctlADSynchronizer1.TELBEZOUserID = new System.Guid(StringResolver.GetString(6032));
			this.ctlADSynchronizer1.Location = new System.Drawing.Point(0, 31);
			this.ctlADSynchronizer1.Margin = new System.Windows.Forms.Padding(0);
			this.ctlADSynchronizer1.Name = StringResolver.GetString(6108);
			this.ctlADSynchronizer1.Padding = new System.Windows.Forms.Padding(0, 0, 1, 1);
			this.ctlADSynchronizer1.Size = new System.Drawing.Size(956, 414);
			this.ctlADSynchronizer1.TabIndex = 1;
			// 
			// frmMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(969, 440);
			this.Controls.Add(this.MainToolStrip);
			this.Controls.Add(this.ctlADSynchronizer1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringResolver.GetString(6158))));
			this.MinimumSize = new System.Drawing.Size(600, 479);
			this.Name = StringResolver.GetString(6182);
			this.Text = StringResolver.GetString(228);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
			this.Shown += new System.EventHandler(this.frmMain_Shown);
			this.Resize += new System.EventHandler(this.frmMain_Resize);
			this.MainToolStrip.ResumeLayout(false);
			this.MainToolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
