/*
 * Starts the Active Directory synchronizer either as a Windows Forms window or as a headless sync
 * run, depending on the command-line arguments. Main scans each argument for three prefixes, picks
 * and loads an ActiveDirectorySyncSettings file, and records each step in one shared
 * EventLoggingDSFunctions instance. That log is flushed to a command log file in the application
 * data folder and, on the headless path, to a generated log file as well. Without the show-UI
 * prefix, the settings go straight to frmMain. With it, the run checks that resync is permitted,
 * that a domain controller answers, that this build meets the server's minimum version and that it
 * can sign in, then reads Active Directory data into an ADGroupsAndUsersDS and pushes it to the
 * server. Most failures log, save the log and return rather than throw.
 */
namespace TELBEZO.Account.ActiveDirectory.Synchronizer {
    using System;
    using System.IO;
    using System.Windows.Forms;
    using TELBEZO.Account.Data;
    using TELBEZO.Account.Data.Models;
    using TELBEZO.Accounts.Shared.Models;
    using TELBEZO.Authentication;
    using TELBEZO.Authentication.Data;
    using TELBEZO.Util.DebugTools;
    using TELBEZO.Util.LoggingTools;
    
    static class Program {
        
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            // The application title is the source tag for each event until the headless path
            // appends its suffix.
            string MethodName = Common.GetApplicationTitle();
            System.String LogFileDescription = null;
            // Set only by the initial-setup prefix and passed only to frmMain, so it has no effect
            // on the headless path.
            System.Boolean ParameterShowsThatThisIsInitialSetup = false;
            // Events are held in an in-memory data set; text and event log files are off, so
            // nothing is written until SaveEventLogToExcel is called with a path.
            EventLoggingDSFunctions CommandLogs = new EventLoggingDSFunctions(Common.GetEventLogSourceName(), writeImmediatelyToFiles: true, createTextLogFile: false, createEventLogFile: false);
            string AppFolder = Common.GetApplicationDataFolder();
            // The command log goes into the synchronizer subfolder when that folder already
            // exists, otherwise into the application data folder itself; the folder is never
            // created here.
            if (Directory.Exists(Path.Combine(AppFolder, Common.ACTIVE_DIRECTORY_SYNCHRONIZER))) {
                AppFolder = Path.Combine(AppFolder, Common.ACTIVE_DIRECTORY_SYNCHRONIZER);
            }
            string InMemoryCommandLogFile = Path.Combine(AppFolder, Common.InMemoryCommandLogFileName);
            string LogFile = string.Empty;
            // Stays empty until sign-in succeeds, and is then the account the imported users are
            // pushed under.
            Guid LoggedInAccountId = System.Guid.Empty;
            try {
                System.Boolean AllowUserToInteract = false;
                System.String SettingsFileFromArgument = string.Empty;
                ActiveDirectorySyncSettings adSyncSettings = null;
                LogFileDescription = Common.CommandLineArgsKey;
                Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                // A null or empty argument array skips all settings handling, leaving
                // adSyncSettings null and AllowUserToInteract false, so the window path below
                // loads the settings.
                if ((args == null) || (args.Length == 0)) {
                    // nothing is passed ... Interactive Mode
                    LogFileDescription = Common.CommandLineArgsKeyNoArgumentsString;
                    Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                } else {
                    // provided at least one argument/parameter
                    foreach (string ArgToCheck in args) {
                        // Arguments are trimmed, so surrounding whitespace does not stop a prefix
                        // from matching.
                        string CleanArg = ArgToCheck.Trim();
                        LogFileDescription = String.Format(Common.CommandLineArgsKeyValueString, CleanArg);
                        Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                        // The Contains test runs first and short-circuits, so Substring only runs
                        // when the argument is at least as long as the prefix; the prefix must
                        // then sit at the start, compared without case. An argument holding the
                        // prefix only in the middle passes Contains but fails the Equals test.
                        if (CleanArg.ToLowerInvariant().Contains(Common.CommandLineArgsKeyShowUIIndicatorString) && CleanArg.Substring(startIndex: 0, length: Common.CommandLineArgsKeyShowUIIndicatorString.Length).Equals(
                                value: Common.CommandLineArgsKeyShowUIIndicatorString,
                                comparisonType: StringComparison.InvariantCultureIgnoreCase)) {
                            AllowUserToInteract = true;
                            LogFileDescription = Common.CommandLineArgsKeyShowUIOnString;
                            Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                        }
                        // Same prefix test as above; everything after the prefix is taken as the
                        // settings path. If the prefix had 3 characters and the argument 12, the
                        // path would be the last 9 characters. An argument that is the bare prefix
                        // gives an empty path.
                        if (CleanArg.ToLowerInvariant().Contains(Common.CommandLineArgsKeyIncludeSettingsFileString) && CleanArg.Substring(startIndex: 0, length: Common.CommandLineArgsKeyIncludeSettingsFileString.Length).Equals(
                                value: Common.CommandLineArgsKeyIncludeSettingsFileString,
                                comparisonType: StringComparison.InvariantCultureIgnoreCase)) {
                            // means user NOT using DEFAULT filename 
                            SettingsFileFromArgument = CleanArg.Substring(Common.CommandLineArgsKeyIncludeSettingsFileString.Length);
                            LogFileDescription = String.Format(Common.CommandLineArgsFileNameFollowsVerifyString, SettingsFileFromArgument);
                            Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                        }
                        // Unlike the two tests above, this compares the lowercased argument with
                        // StartsWith against the indicator as it stands.
                        if (CleanArg.ToLowerInvariant().StartsWith(Common.CommandLineArgInitialSetupShowUIIndicatorString)) {
                            // indicator that this instance is for intial setup
                            ParameterShowsThatThisIsInitialSetup = true; // really only makes sense with UI
                            LogFileDescription = Common.CommandLineArgInitialSetupShowUIOnString;
                            Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                        }
                    }
                    // With the show-UI prefix but no explicit path, the default settings file is
                    // used if present; if it is absent the run stops here.
                    if (AllowUserToInteract && string.IsNullOrWhiteSpace(SettingsFileFromArgument)) {
                        if (File.Exists(ActiveDirectorySyncSettingsDALFile.GetDefaultFileName())) {
                            SettingsFileFromArgument = ActiveDirectorySyncSettingsDALFile.GetDefaultFileName();
                            // this file exists ... let's load it
                            LogFileDescription = string.Format(Common.UIPickedSettingsFileIfNoAlternateString, SettingsFileFromArgument);
                            Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                        } else {
                            // don't have an settings file to use ... exit
                            LogFileDescription = String.Format(Common.CannotFindSettingsFileUIMessage, ActiveDirectorySyncSettingsDALFile.GetDefaultFileName());
                            Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                            // write, if an command log has been opened
                            Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                            return; // EXIT
                        }
                    }
                    // Reached only when a path is known; a path that names no file ends the run.
                    // The single & still evaluates File.Exists when the flag is false, which only
                    // costs a disk check.
                    if (AllowUserToInteract &!(File.Exists(SettingsFileFromArgument))) {
                        LogFileDescription = String.Format(Common.SettingsFileCannotBeFoundString, SettingsFileFromArgument);
                        Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                        // write, if an command log has been opened
                        Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                        return; // EXIT
                    }
                    // open up settings file if one via argument, and selected
                    if (File.Exists(SettingsFileFromArgument)) {
                        try {
                            LogFileDescription = String.Format(Common.LoadingSettingsFromArgumentString, SettingsFileFromArgument);
                            Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                            // A load failure is logged but not fatal here: adSyncSettings stays
                            // null, and the headless path later exits at the null check, while the
                            // window path falls back to the default file.
                            adSyncSettings = ActiveDirectorySyncSettingsDALFile.Load(SettingsFileFromArgument);
                            LogFileDescription = String.Format(Common.LoadingSettingsSuccessString, SettingsFileFromArgument);
                            Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                        }
                        catch (Exception ex) {
                            LogFileDescription = string.Format(Common.CANNOT_LOAD_SETTINGS_FILE_INTERACTIVE, ex.Message);
                            Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                        }
                    }
                }
                // The flag is false when no show-UI prefix was given, so this branch shows the
                // form and the code after it is the unattended sync.
                if (!AllowUserToInteract) {
                    // Settings loaded from a settings-file argument are kept; only when none
                    // loaded is the default file tried.
                    if (adSyncSettings is null) {
                        // let's try open the "default" settings file first
                        SettingsFileFromArgument = ActiveDirectorySyncSettingsDALFile.GetDefaultFileName();
                        if (File.Exists(SettingsFileFromArgument)) {
                            try {
                                LogFileDescription = string.Format(Common.LoadingSettingsFromArgumentString, SettingsFileFromArgument);
                                Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                                adSyncSettings = ActiveDirectorySyncSettingsDALFile.Load(SettingsFileFromArgument);
                            }
                            catch (Exception ex) {
                                // ignore for now and we will load the default one
                                LogFileDescription = string.Format(Common.CANNOT_LOAD_SETTINGS_FILE_INTERACTIVE, ex.Message);
                                // A failed default load is logged and falls through to built-in
                                // defaults at the next check, so the form always receives a
                                // settings object.
                                Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                            }
                        }
                    }
                    if (adSyncSettings is null) {
                        LogFileDescription = Common.CANNOT_LOAD_SETTINGS_DEFAULT;
                        Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                        adSyncSettings = new ActiveDirectorySyncSettings();
                    }
                    LogFileDescription = string.Format(Common.LogFilesFolderFormatString, adSyncSettings.LogFilesFolder);
                    Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                    // Old log files are pruned using the settings' log folder before the form
                    // opens.
                    Common.DeleteOldLogFiles(adSyncSettings);
                    // write, if an command log has been opened
                    Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                    // Both calls must run before the first form is created, which is why they
                    // follow settings loading and precede frmMain.
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Startup.Bootstrapper.Initialize();
                    Application.Run(new frmMain(adSyncSettings, ParameterShowsThatThisIsInitialSetup));
                    return; // EXIT
                }

                // From here on, each event is tagged as coming from the unattended run.
                MethodName += Common.UnattendedMethodNameSuffix;
                // LogFile stays empty when settings are missing or log saving is off. Later saves
                // guarded by IsNullOrWhiteSpace then skip the per-run file.
                if (adSyncSettings != null && adSyncSettings.SaveLogFiles) {
                    try {
                        LogFile = adSyncSettings.GenerateLogFileName(Common.UnattendedLogFileNamePrefix, true);
                    }
                    catch (Exception ex) {
                        LogFileDescription = string.Format(Common.CannotCreateLogFileFormatString, ex.Message);
                        Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                        Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                        return; // EXIT
                    }
                }

                // we absolutely need to have a valid Settings object - EXIT
                if (adSyncSettings == null) {
                    LogFileDescription = Common.CANNOT_LOAD_SETTINGS_INTERACTIVE;
                    Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                    // write, if an command log has been opened
                    Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                    Common.SaveEventLogToExcel(CommandLogs, LogFile);
                    return; // EXIT
                }
                LogFileDescription = string.Format(Common.LogFilesFolderFormatString, adSyncSettings.LogFilesFolder);
                Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                Common.DeleteOldLogFiles(adSyncSettings);
                // Settings must opt in to unattended resync; otherwise the run stops before any
                // network or directory work.
                if (adSyncSettings.AllowUnattendedResync == false) {
                    LogFileDescription = string.Format(Common.SATTINGS_FILE_NON_INTER_MUST_PERMIT, SettingsFileFromArgument);
                    Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                    Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                    Common.SaveEventLogToExcel(CommandLogs, LogFile);
                    return; // EXIT
                }
                Exception ex_test = null;
                // directory
                if (!Common.GetDirectoryFunctions().IsAnyDomainControllerAlive(ref ex_test, null)) {
                    LogFileDescription = Common.CannotFindADServerMessage;
                    if (ex_test != null) {
                        LogFileDescription = String.Format(Common.CannotFindADServerExMessageFormatString, ex_test.Message);
                    }

                    Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                    LogFileDescription = Common.CheckLogFileMessage;
                    Common.LogEvent(SeverityLevel.Information, LogFileDescription, MethodName, CommandLogs);
                    Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                    Common.SaveEventLogToExcel(CommandLogs, LogFile);
                    return; // EXIT
                }

                // - call Accounts to get version requirements in first place!
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                ProductVersionInfo accountsProductVersionInfo = null;

                try {
                    accountsProductVersionInfo = TELBEZOAccountsLink.CheckProductVersion();
                }
                catch (Exception ex) {
                    LogFileDescription = String.Format(Common.ErrorGettingVersionExMessageFormatString, ExceptionFunctions.TELBEZOGetDisplayMessage(ex, true));
                    Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                    LogFileDescription = Common.CheckLogFileMessage;
                    Common.LogEvent(SeverityLevel.Information, LogFileDescription, MethodName, CommandLogs);
                    Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                    Common.SaveEventLogToExcel(CommandLogs, LogFile);
                    return; // EXIT
                }
                // check version level
                if (Common.GetProductVersion() < accountsProductVersionInfo.MinVersionRequired) {
                    LogFileDescription = Common.UpdateRequiredMessage;
                    Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                    LogFileDescription = Common.CheckLogFileMessage;
                    Common.LogEvent(SeverityLevel.Information, LogFileDescription, MethodName, CommandLogs);
                    Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                    Common.SaveEventLogToExcel(CommandLogs, LogFile);
                    return; // EXIT
                }

                // try log in as Service account
                AuthenticationResult authResult = null;
                try {
                    // .Result blocks until sign-in completes. Directory credentials are tried
                    // first, and the service login only if they fail. A faulted task surfaces here
                    // as an AggregateException, caught below.
                    authResult = Common.GetAuthenticationTools().SignInAsync(Authentication.Enumerations.AuthenticationMethod.ActiveDirectoryCredentials).Result;
                    if (!authResult.Succeeded) {
                        authResult = Common.GetAuthenticationTools().SignInAsync(Authentication.Enumerations.AuthenticationMethod.Service).Result;

                        if (!authResult.Succeeded) {
                            var errorMessage = authResult.Message;
                            // Replaces this one server message with a plainer one; any other text
                            // is logged as received.
                            if (errorMessage.Equals("no internet access", StringComparison.InvariantCultureIgnoreCase)) {
                                errorMessage = "Internet connection appears to be unavailable.";
                            }

                            if (string.IsNullOrWhiteSpace(errorMessage)) {
                                LogFileDescription = "Problem logging in to TELBEZO Account web services!  Service account credentials not setup? (Unknown Reason)";
                            }
                            else {
                                LogFileDescription = $"Problem logging in to TELBEZO Account web services!  Service account credentials not setup?  {errorMessage}";
                            }
                            Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                            Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                            Common.SaveEventLogToExcel(CommandLogs, LogFile);
                            return; // EXIT
                        }
                    }
                }
                catch (Exception ex) {
                    LogFileDescription = $"Problem logging in to TELBEZO Account web services!  Service account credentials not setup?  {ex.Message}";
                    Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                    Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                    Common.SaveEventLogToExcel(CommandLogs, LogFile);
                    return; // EXIT
                }

                // Reached only after one of the two sign-ins succeeded, so LoggedInUser is read
                // from a successful result.
                LoggedInAccountId = authResult.LoggedInUser.Id;

                LogFileDescription = Common.SuccessPreCheckString;
                if (!string.IsNullOrWhiteSpace(LogFile)) {
                    LogFileDescription += string.Format(Common.LogFilenameAppendFormatString, LogFile);
                }

                Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                // The pre-check log is saved to both files before the events are cleared below, so
                // those entries are not lost.
                Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                Common.SaveEventLogToExcel(CommandLogs, LogFile);
                // reset this, it might have been accidentally saved from the UI interactive version
                CommandLogs.EventLoggingDS.Event.Clear();
                LogFileDescription = Common.InteractiveAuthenicatedString;
                Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);
                // override to ensure on for logged files ... since we are automated
                adSyncSettings.ShowPromptToSelectEmailFromMultiple = false;
                adSyncSettings.ShowProgressDialogs = false;
                adSyncSettings.UIShowProcessingLogs = false;
                // If the config file is absent, this empty data set is what the sync and import
                // receive.
                ADGroupsAndUsersDS ADData = new ADGroupsAndUsersDS();
                try {
                    // If the config file is missing, ADData stays an empty data set and is passed
                    // to UpdateFromActiveDirectory and StartImportUsers as such.
                    if (File.Exists(Common.ConfigFilePath)) {
                        ADData = new ADGroupsAndUsersDS();
                        ADData.ReadXml(Common.ConfigFilePath);
                        // Marks the loaded rows as unchanged, so later change tracking reflects
                        // only what the directory update does.
                        ADData.AcceptChanges(); // make sure data is good ... no deletes etc
                    }
                    // check for errors writting to file
                    if (CommandLogs.EventLoggingDS.GetEventCount(SeverityLevel.Error) > 0) {
                        if (!string.IsNullOrWhiteSpace(LogFile)) {
                            LogFileDescription = Common.SomethingWrongLoadingActiveDirectoryMessage;
                            Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                            Common.SaveEventLogToExcel(CommandLogs, LogFile);
                        }
                        return; // EXIT
                    }
                }
                catch (Exception ex) {
                    // A read failure ends the run silently unless a per-run log file exists.
                    if (!string.IsNullOrWhiteSpace(LogFile)) {
                        LogFileDescription = string.Format(Common.ErrorOccuredLoadingActiveDirertoryExMessageFormatStrin, ex.Message);
                        Common.LogEvent(SeverityLevel.Error, LogFileDescription, MethodName, CommandLogs);
                        Common.SaveEventLogToExcel(CommandLogs, LogFile);
                    }
                    return; // EXIT
                }
                // The BLL works from these settings, so the UI options switched off above apply to
                // the sync.
                var adBll = new ActiveDirectorySyncBLL(Common.GetStringResource76(), adSyncSettings);

                var new_accounts = false;
                var account_data_modified = false;

                LogFileDescription = Common.BatchRunnerRunActivityDisclaimer;
                Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);

                EventLoggingDSFunctions tmp_log_dsFunctions = null;
                // An extra real-time debug logger is created only when the settings ask for it;
                // otherwise null is passed.
                if (adSyncSettings.GenerateADSynchRealTimeDebugLog) {
                     tmp_log_dsFunctions = Common.CreateEventLogger();
                }

                // Errors are thrown to the catch below, which logs them; no user can pick among
                // several emails (the prompt is off above). The new_accounts and account_data_modified flags
                // are filled in but never read after this call.
                adBll.UpdateFromActiveDirectory(ADData, CommandLogs, out new_accounts, out account_data_modified, throwExceptions: true, acceptChangesFirst: true, winFormsProgressDialogParentWindow: null, forest: null, tmp_log_dsFunctions);

                LogFileDescription = Common.UpdateFromActiveDirectoryCompleteMessage;
                Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);

                //writing data

                LogFileDescription = Common.AttemptingToPushDataToServerMessage;
                Common.LogEvent(SeverityLevel.Success, LogFileDescription, MethodName, CommandLogs);

                // Pushes the data set filled by the directory update to the server under the
                // signed-in account.
                TELBEZOAccountsLink.StartImportUsers(LoggedInAccountId, ADData, CommandLogs, true);

                // The final log is written only to the per-run file; the command log file is not
                // saved again after the clear.
                if (!string.IsNullOrWhiteSpace(LogFile)) {
                    LogFileDescription = String.Format(Common.CheckLogFileHereMessageFormatString, Common.GetApplicationTitle());
                    Common.LogEvent(SeverityLevel.Warning, LogFileDescription, MethodName, CommandLogs);
                    Common.SaveEventLogToExcel(CommandLogs, LogFile);
                }

            }
            catch (Exception ex) {
                // An unexpected error goes to the per-run file when one exists, and otherwise to
                // the command log file. Because this catch uses AddEvent rather than
                // Common.LogEvent, no method name is attached to these entries.
                if (!string.IsNullOrWhiteSpace(LogFile)) {
                    LogFileDescription = string.Format(Common.ESomethingBroke2Format, ex.Message);
                    CommandLogs.AddEvent(SeverityLevel.Error, LogFileDescription);
                    Common.SaveEventLogToExcel(CommandLogs, LogFile);
                }
                else {
                    LogFileDescription = string.Format(Common.E2ErrorOccuredLoadingADAndActiveDirertoryExMessageFormatString, ex.Message);
                    CommandLogs.AddEvent(SeverityLevel.Error, LogFileDescription);
                    Common.SaveEventLogToExcel(CommandLogs, InMemoryCommandLogFile);
                }

            }
        }
    }
}
