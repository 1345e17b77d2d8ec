/*
 * Collects the program's start-up switches and message templates, and the static helpers the
 * synchronizer shares. It resolves strings by index from StringTable.StringResolver and lazily
 * builds one shared email, Active Directory and authentication object, each kept in a static
 * field. It locates the settings file, creates an event logger that writes a real-time file in the
 * application data folder, and saves or prunes log files. It also decrypts the stored unattended
 * password, shows exception dialogs, and resolves a shell known folder, falling back to the temp
 * path.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using TELBEZO.Util.EmailTools;
using TELBEZO.Util.ActiveDirectoryTools;
using TELBEZO.Authentication;
using TELBEZO.Account.Data.Models;
using TELBEZO.Util.LoggingTools;
using TELBEZO.Util.EncryptionTools;
using TELBEZO.Util.CommonDialogs;
using TELBEZO.Authentication.Enumerations;
using System.Runtime.InteropServices;

namespace TELBEZO.Account.ActiveDirectory.Synchronizer
{
	internal class Common
	{
		// The texts and switches of the program's start (Program.Main). The switches are compared with the lowercased
		// argument. Given the "show UI" switch (with a settings file), Main runs the unattended sync; without it, the
		// window opens.
		internal const string CommandLineArgsKeyShowUIIndicatorString = "/unattended";
		internal const string CommandLineArgsKeyIncludeSettingsFileString = "/settings:";
		internal const string CommandLineArgInitialSetupShowUIIndicatorString = "/initialsetup";
		internal const string ACTIVE_DIRECTORY_SYNCHRONIZER = "ActiveDirectorySynchronizer";
		/// <summary>
		/// The texts from here on that contain {0} are format templates, each with one slot for a
		/// value such as a path or an exception message.
		/// </summary>
		internal const string InMemoryCommandLogFileName = "CommandLog.xlsx";
		internal const string UnattendedLogFileNamePrefix = "UnattendedSync";
		internal const string UnattendedMethodNameSuffix = " (unattended)";
		internal const string CommandLineArgsKey = "Command line arguments:";
		internal const string CommandLineArgsKeyNoArgumentsString = "No command line arguments: the window opens.";
		internal const string CommandLineArgsKeyValueString = "Command line argument: {0}";
		internal const string CommandLineArgsKeyShowUIOnString = "Unattended run asked for.";
		internal const string CommandLineArgsFileNameFollowsVerifyString = "Settings file given: {0}";
		internal const string CommandLineArgInitialSetupShowUIOnString = "Initial setup asked for.";
		internal const string UIPickedSettingsFileIfNoAlternateString = "No settings file given; the default settings file is used: {0}";
		internal const string CannotFindSettingsFileUIMessage = "No settings file given, and the default settings file {0} cannot be found.";
		internal const string SettingsFileCannotBeFoundString = "The settings file {0} cannot be found.";
		internal const string LoadingSettingsFromArgumentString = "Loading the settings file {0}";
		internal const string LoadingSettingsSuccessString = "Loaded the settings file {0}";
		internal const string CANNOT_LOAD_SETTINGS_FILE_INTERACTIVE = "The settings file cannot be loaded: {0}";
		internal const string CANNOT_LOAD_SETTINGS_DEFAULT = "No settings file loaded: the default settings are used.";
		internal const string CANNOT_LOAD_SETTINGS_INTERACTIVE = "No settings are loaded: the unattended run stops.";
		internal const string LogFilesFolderFormatString = "Log files folder: {0}";
		internal const string CannotCreateLogFileFormatString = "The log file cannot be created: {0}";
		internal const string SATTINGS_FILE_NON_INTER_MUST_PERMIT = "The settings file {0} does not allow unattended resynchronization.";
		internal const string CannotFindADServerMessage = "No Active Directory domain controller can be reached.";
		internal const string CannotFindADServerExMessageFormatString = "No Active Directory domain controller can be reached: {0}";
		internal const string CheckLogFileMessage = "See the log file for details.";
		internal const string ErrorGettingVersionExMessageFormatString = "The version that TELBEZO Accounts requires cannot be read: {0}";
		internal const string UpdateRequiredMessage = "TELBEZO Accounts requires a newer version of this program: update it.";
		internal const string SuccessPreCheckString = "The checks before the sync passed.";
		internal const string LogFilenameAppendFormatString = " Log file: {0}";
		internal const string InteractiveAuthenicatedString = "Signed in to TELBEZO Accounts.";
		internal const string SomethingWrongLoadingActiveDirectoryMessage = "Errors were logged loading the Active Directory snapshot.";
		internal const string ErrorOccuredLoadingActiveDirertoryExMessageFormatStrin = "The Active Directory snapshot cannot be loaded: {0}";
		internal const string BatchRunnerRunActivityDisclaimer = "Unattended run: update from Active Directory, then publish to TELBEZO Accounts.";
		internal const string UpdateFromActiveDirectoryCompleteMessage = "Update from Active Directory complete.";
		internal const string AttemptingToPushDataToServerMessage = "Publishing to TELBEZO Accounts.";
		internal const string CheckLogFileHereMessageFormatString = "{0}: the unattended run is over; its events are in this log file.";
		internal const string ESomethingBroke2Format = "The unattended run failed: {0}";
		internal const string E2ErrorOccuredLoadingADAndActiveDirertoryExMessageFormatString = "The run failed: {0}";

		/// <summary>
		/// Holds the instance that GetEmailFunctions creates and returns. Null means it has not
		/// been built yet, so setting it back to null makes the next call create a new one.
		/// </summary>
		internal static EmailFunctions EmailFunctionsInstance;

		/// <summary>
		/// The native call returns an HRESULT and hands back the folder through the out string.
		/// GetKnownFolderOrTempPath ignores that return code and tests the path with
		/// Directory.Exists instead.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "SHGetKnownFolderPath", CharSet = CharSet.Unicode)]
		private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid folderId, uint flags, IntPtr token, out string path);

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ProductVersion GetProductVersion()
		{
			// Builds a new ProductVersion of 20.0.1 on every call; the numbers are fixed in code
			// and are not read from the assembly.
			return new ProductVersion(20, 0, 1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static EmailFunctions GetEmailFunctions()
		{
			// Check-then-create: the first call builds the object from the GetEmailServer string,
			// and every later call returns that same cached object.
			bool notCreated = TELBEZO.Account.ActiveDirectory.Synchronizer.Common.EmailFunctionsInstance == null;
			if (notCreated)
			{
				TELBEZO.Account.ActiveDirectory.Synchronizer.Common.EmailFunctionsInstance = new EmailFunctions(TELBEZO.Account.ActiveDirectory.Synchronizer.Common.GetEmailServer());
			}
			return TELBEZO.Account.ActiveDirectory.Synchronizer.Common.EmailFunctionsInstance;
		}

		/// <summary>
		/// Cached by GetDirectoryFunctions in the same way as EmailFunctionsInstance; null means
		/// not yet created.
		/// </summary>
		internal static ActiveDirectoryFunctions DirectoryFunctionsInstance;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetAuthenticationServer()
		{
			// This getter and the ones below each return the string-table entry at a fixed index.
			// The index, not the method name, decides which text comes back.
			return StringTable.StringResolver.GetStringConstant(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetStringResource76()
		{
			return StringTable.StringResolver.GetStringConstant(76);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetEventLogSourceName()
		{
			return StringTable.StringResolver.GetStringConstant(152);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetApplicationTitle()
		{
			return StringTable.StringResolver.GetStringConstant(228);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetStringResource316()
		{
			return StringTable.StringResolver.GetStringConstant(316);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetEncryptionKey()
		{
			return StringTable.StringResolver.GetStringConstant(392);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetEmailServer()
		{
			return StringTable.StringResolver.GetStringConstant(468);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetDirectoryDomain()
		{
			return StringTable.StringResolver.GetStringConstant(544);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ActiveDirectoryFunctions GetDirectoryFunctions()
		{
			// The first call constructs the directory helper with the GetDirectoryDomain string;
			// later calls reuse it until the field is reset to null.
			bool notCreated = TELBEZO.Account.ActiveDirectory.Synchronizer.Common.DirectoryFunctionsInstance == null;
			if (notCreated)
			{
				TELBEZO.Account.ActiveDirectory.Synchronizer.Common.DirectoryFunctionsInstance = new ActiveDirectoryFunctions(TELBEZO.Account.ActiveDirectory.Synchronizer.Common.GetDirectoryDomain());
			}
			return TELBEZO.Account.ActiveDirectory.Synchronizer.Common.DirectoryFunctionsInstance;
		}

		/// <summary>
		/// Cached by GetAuthenticationTools; it is typed as the interface, so other code may assign
		/// a different implementation before the first call.
		/// </summary>
		internal static IAuthenticationTools AuthenticationToolsInstance;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static IAuthenticationTools GetAuthenticationTools()
		{
			bool notCreated = TELBEZO.Account.ActiveDirectory.Synchronizer.Common.AuthenticationToolsInstance == null;
			if (notCreated)
			{
				// The environment is always Production here; no other value is ever chosen by this
				// code.
				AuthenticationEnvironment environment = AuthenticationEnvironment.Production;
				TELBEZO.Account.ActiveDirectory.Synchronizer.Common.AuthenticationToolsInstance = new AuthenticationTools(TELBEZO.Account.ActiveDirectory.Synchronizer.Common.GetAuthenticationServer(), environment);
			}
			return TELBEZO.Account.ActiveDirectory.Synchronizer.Common.AuthenticationToolsInstance;
		}

		/// <summary>
		/// Joins CommonApplicationData with two string-table entries as nested folders. The value
		/// is computed once during type initialization, and nothing here creates the folder.
		/// </summary>
		internal static string DataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), StringTable.StringResolver.GetStringConstant(1116), StringTable.StringResolver.GetStringConstant(1126));

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetApplicationDataFolder()
		{
			// Uses a different table entry than DataFolderPath, so this folder is not necessarily
			// the same one.
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), StringTable.StringResolver.GetStringConstant(620));
			bool folderMissing = !Directory.Exists(folder);
			if (folderMissing)
			{
				// A failure to create the folder is swallowed, so the returned path may not exist;
				// callers that write into it must cope with that.
				try
				{
					Directory.CreateDirectory(folder);
				}
				catch
				{
				}
			}
			return folder;
		}

		/// <summary>
		/// Static field initializers run in textual order, so DataFolderPath is already set when
		/// this line reads it. Moving this field above it would pass null to Path.Combine and make
		/// type initialization throw.
		/// </summary>
		internal static string ConfigFilePath = Path.Combine(TELBEZO.Account.ActiveDirectory.Synchronizer.Common.DataFolderPath, StringTable.StringResolver.GetStringConstant(1154));

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string FindConfigFilePath()
		{
			string candidatePath = string.Empty;
			// The same file name, from entry 656, is tried in two places in a fixed order.
			string path = StringTable.StringResolver.GetStringConstant(656);
			// Calling GetApplicationDataFolder here also tries to create that folder as a side
			// effect.
			candidatePath = Path.Combine(TELBEZO.Account.ActiveDirectory.Synchronizer.Common.GetApplicationDataFolder(), path);
			bool foundInAppData = File.Exists(candidatePath);
			string result;
			if (foundInAppData)
			{
				result = candidatePath;
			}
			else
			{
				// The second place tried is the directory of the entry assembly's file.
				candidatePath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), path);
				bool foundBesideExe = File.Exists(candidatePath);
				if (foundBesideExe)
				{
					result = candidatePath;
				}
				else
				{
					// An empty string, not null, signals that neither place holds the file.
					result = string.Empty;
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LogEvent(SeverityLevel severity, string message, string details, EventLoggingDSFunctions logger)
		{
			// With a null logger the event is dropped silently, so callers can log without first
			// checking that a logger exists.
			bool hasLogger = logger != null;
			if (hasLogger)
			{
				// The severity is wrapped as a nullable because AddEvent takes SeverityLevel?.
				logger.AddEvent(new SeverityLevel?(severity), message, details);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static EventLoggingDSFunctions CreateEventLogger()
		{
			bool logFilenameInBaseFolder = true;
			bool saveDataAlaisColumns = false;
			bool saveCategoryColumns = false;
			EventLoggingDSFunctions eventLoggingDSFunctions = new EventLoggingDSFunctions(TELBEZO.Account.ActiveDirectory.Synchronizer.Common.GetEventLogSourceName(), logFilenameInBaseFolder, saveDataAlaisColumns, saveCategoryColumns);
			// The real-time log file sits in the application data folder under table entry 774.
			string filePath = Path.Combine(TELBEZO.Account.ActiveDirectory.Synchronizer.Common.GetApplicationDataFolder(), StringTable.StringResolver.GetStringConstant(774));
			// The file name must be set before RestartRealtimeLogFile, which is called next.
			eventLoggingDSFunctions.RealTimeLoggingFile = filePath;
			try
			{
				// If restarting the file fails, the error is ignored and the logger is still
				// returned, so events still reach its in-memory data.
				eventLoggingDSFunctions.RestartRealtimeLogFile();
			}
			catch
			{
			}
			return eventLoggingDSFunctions;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ShowExceptionDialog(Exception exception, string message, IWin32Window owner)
		{
			Exception exc = null;
			// A message that is null, empty or only whitespace counts as blank.
			bool messageBlank = string.IsNullOrEmpty(message) || string.IsNullOrEmpty(message.Trim());
			if (messageBlank)
			{
				// With a blank message the caller's exception is shown unchanged.
				exc = exception;
			}
			else
			{
				// Otherwise it is wrapped: template 850 combines the message with the original
				// exception's Message, and the original is kept as the inner exception. In this
				// branch exception must be non-null, because its Message is read.
				exc = new Exception(string.Format(StringTable.StringResolver.GetStringConstant(850), message, exception.Message), exception);
			}
			// The dialog is titled with GetApplicationTitle and is modal to the given owner.
			ExceptionDialog.ShowDialog(exc, TELBEZO.Account.ActiveDirectory.Synchronizer.Common.GetApplicationTitle(), Assembly.GetExecutingAssembly(), null, null, null, owner);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DeleteOldLogFiles(ActiveDirectorySyncSettings settings)
		{
			try
			{
				bool settingsMissing = settings == null;
				if (!settingsMissing)
				{
					// Pruning runs only when auto-delete is on, the day count is positive and the
					// folder exists. A day count of 0 or less turns it off.
					bool deletionEnabled = settings.AutoDeleteLogFiles && settings.DeleteLogFilesOlderThanDays > 0 && Directory.Exists(settings.LogFilesFolder);
					if (deletionEnabled)
					{
						// Example: with DeleteLogFilesOlderThanDays = 30, the cutoff is now minus
						// 30 days. A file created 31 days ago is deleted; one created 29 days ago
						// is kept.
						DateTime now = DateTime.Now;
						// Only the top folder is searched, for names matching pattern 920;
						// subfolders are left alone.
						foreach (string path in Directory.GetFiles(settings.LogFilesFolder, StringTable.StringResolver.GetStringConstant(920)))
						{
							FileInfo fileInfo = new FileInfo(path);
							// The age check uses the creation time, not the last write time.
							bool isOlderThanCutOff = fileInfo.CreationTime < now.AddDays((double)(-1 * settings.DeleteLogFilesOlderThanDays));
							if (isOlderThanCutOff)
							{
								try
								{
									// A file that cannot be deleted is skipped so the loop goes
									// on; the outer catch covers failures while listing the
									// folder.
									fileInfo.Delete();
								}
								catch
								{
								}
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string DecryptUnattendedPassword(ActiveDirectorySyncSettings settings)
		{
			bool settingsMissing = settings == null;
			if (settingsMissing)
			{
				// A null settings object throws ArgumentNullException, with the parameter name
				// taken from entry 934.
				throw new ArgumentNullException(StringTable.StringResolver.GetStringConstant(934));
			}
			EncryptionAlgorithm algorithm = EncryptionAlgorithm.Rijndael;
			// Decrypts UnattendedLoginEncryptedPassword with Rijndael, using the GetEncryptionKey
			// string and table entry 964 as the third argument. Errors from Decrypt are not caught
			// here and reach the caller.
			return new Encryption(TELBEZO.Account.ActiveDirectory.Synchronizer.Common.GetEncryptionKey()).Decrypt(settings.UnattendedLoginEncryptedPassword, algorithm, StringTable.StringResolver.GetStringConstant(964));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SaveEventLogToExcel(EventLoggingDSFunctions logger, string fileName)
		{
			try
			{
				// Any failure, including a null logger, is swallowed, so a log that cannot be
				// saved never stops the run.
				logger.EventLoggingDS.SaveToExcelFile(fileName, true, null);
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SaveLogFile(ActiveDirectorySyncSettings settings, EventLoggingDSFunctions logger, string logName)
		{
			try
			{
				// A null settings object throws inside the try and is swallowed, so nothing is
				// saved.
				bool saveLogFiles = settings.SaveLogFiles;
				if (saveLogFiles)
				{
					// The file name comes from the settings object, built from logName with false
					// as the second argument.
					string fullOutputFile = settings.GenerateLogFileName(logName, false);
					// A blank generated name means there is nowhere to save, so the save is
					// skipped.
					bool hasFileName = !string.IsNullOrWhiteSpace(fullOutputFile);
					if (hasFileName)
					{
						TELBEZO.Account.ActiveDirectory.Synchronizer.Common.SaveEventLogToExcel(logger, fullOutputFile);
					}
				}
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetKnownFolderOrTempPath()
		{
			string path = null;
			try
			{
				// Template entry 1040 is parsed as a Guid; a bad format throws and falls back to
				// the temp path. Flags 0 and a zero token ask for the current user's folder.
				TELBEZO.Account.ActiveDirectory.Synchronizer.Common.SHGetKnownFolderPath(new Guid(StringTable.StringResolver.GetStringConstant(1040)), 0u, IntPtr.Zero, out path);
			}
			catch
			{
				path = Path.GetTempPath();
			}
			// This also covers a call that succeeded but returned a null or missing path, since
			// Directory.Exists is false for both.
			bool folderMissing = !Directory.Exists(path);
			if (folderMissing)
			{
				path = Path.GetTempPath();
			}
			return path;
		}
	}
}
