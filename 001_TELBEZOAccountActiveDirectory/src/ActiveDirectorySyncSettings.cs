using System;
using System.Globalization;
using System.IO;
using TELBEZO.Util.EncryptionTools;

namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// How the Active Directory sync behaves: what it does with disabled, deleted and unlinked users, how it
    /// searches the directory, what it shows, the log files it keeps and the TELBEZO user that signs in for an
    /// unattended run. Saved as XML by ActiveDirectorySyncSettingsDALFile; the unattended user's password is
    /// kept encrypted.
    /// </summary>
    [Serializable]
    public class ActiveDirectorySyncSettings
    {
        // The pass phrase and salt of the unattended password's encryption (Rijndael).
        private const string PasswordPassPhrase = "TELBEZO.Account.ActiveDirectory.ActiveDirectorySyncSettings";
        private const string PasswordSalt = "UnattendedLoginPassword";

        public int SettingsVersion { get; set; } = 1;

        public bool UIAutomaticResynchOnStartup { get; set; } = true;

        public bool UIShowLegendOnStartup { get; set; }

        public bool UIShowProcessingLogs { get; set; } = true;

        public bool ShowProgressDialogs { get; set; } = true;

        public bool ShowPromptToSelectEmailFromMultiple { get; set; }

        public bool AddUsersDisabledInActiveDirectory { get; set; }

        public bool AutoLinkTELBEZOAccountsToUnlinkedADUsers { get; set; }

        public bool AutoDisableTELBEZOUserWhenADUserIsDisabled { get; set; } = true;

        public bool AutoDisableTELBEZOUserWhenADUserIsDeleted { get; set; } = true;

        public bool SearchADUsingStrictChecking { get; set; } = true;

        public bool SearchAllDomainsInCurrentForest { get; set; } = true;

        public LogDetailLevel LogDetailLevel { get; set; } = LogDetailLevel.Low;

        public bool AllowUnattendedResync { get; set; } = true;

        public string UnattendedLoginUserEmailAddress { get; set; } = string.Empty;

        /// <summary>
        /// The unattended user's password, encrypted (Base64); empty when none is set.
        /// </summary>
        public string UnattendedLoginEncryptedPassword { get; set; } = string.Empty;

        public bool SaveLogFiles { get; set; } = true;

        public bool AutoDeleteLogFiles { get; set; } = true;

        public int DeleteLogFilesOlderThanDays { get; set; } = 14;

        public string LogFilesFolder { get; set; } = Common.GetLogFolder();

        public bool GenerateADSynchRealTimeDebugLog { get; set; }

        /// <summary>
        /// Keeps the unattended user's password, encrypted; an empty password clears it.
        /// </summary>
        public void SetUnattendedLoginPassword(string password)
        {
            UnattendedLoginEncryptedPassword = string.IsNullOrEmpty(password) ? string.Empty
                : new Encryption(PasswordPassPhrase).Encrypt(password, EncryptionAlgorithm.Rijndael, PasswordSalt);
        }

        /// <summary>
        /// The unattended user's password in plain text; empty when none is set.
        /// </summary>
        public string GetUnattendedLoginUserDecryptedPassword()
        {
            return string.IsNullOrEmpty(UnattendedLoginEncryptedPassword) ? string.Empty
                : new Encryption(PasswordPassPhrase).Decrypt(UnattendedLoginEncryptedPassword, EncryptionAlgorithm.Rijndael, PasswordSalt);
        }

        /// <summary>
        /// The path of a new log file in the log files folder: <c>&lt;root&gt;_&lt;yyyy-MM-dd_HH-mm-ss&gt;.xlsx</c>.
        /// Empty when no folder is set. With <paramref name="createFolder"/> the folder is created now
        /// (and an error thrown when it cannot be); otherwise it is made when the file is saved.
        /// </summary>
        public string GenerateLogFileName(string fileNameRoot, bool createFolder)
        {
            if (string.IsNullOrWhiteSpace(LogFilesFolder))
            {
                return string.Empty;
            }

            if (createFolder)
            {
                Directory.CreateDirectory(LogFilesFolder);
            }

            string root = string.IsNullOrWhiteSpace(fileNameRoot) ? "ADSync" : fileNameRoot;
            return Path.Combine(LogFilesFolder, root + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss", CultureInfo.InvariantCulture) + ".xlsx");
        }
    }
}
