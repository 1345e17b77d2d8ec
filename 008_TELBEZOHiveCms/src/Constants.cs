using System;
using TELBEZO.Hive.Cms.Properties;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// The program's own constants: its version, its installer's name and the support bundle's files.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The installed version, from the settings.
        /// </summary>
        public static readonly Version VERSION = new Version(Settings.Default.HIVE_CMS_VERSION);

        /// <summary>
        /// The build's semantic version; the settings' version.
        /// </summary>
        public static readonly string APP_SEMANTIC_VERSION = Settings.Default.HIVE_CMS_VERSION;

        /// <summary>
        /// Name of the installer file, without its ".msi".
        /// </summary>
        public const string INSTALL_FILE_NAME = "HiveCmsSetup";

        /// <summary>
        /// Folder under %ProgramData% where the Autodesk add-in bundles are installed.
        /// </summary>
        public const string AdskApplicationPluginsFoldername = @"Autodesk\ApplicationPlugins";

        /// <summary>
        /// The licence file that the support bundle attaches when an add-in bundle holds one.
        /// </summary>
        public const string HiveLicenseFilename = "HiveLicense.xml";

        public const string DefaultSupportEmail = "support@supportcenter.example";

        public const string EmailDateFormat = "yyyy-MM-dd HH:mm:ss";

        public static class Clipboard
        {
            public static class DataFormats
            {
                /// <summary>
                /// The drag-and-drop formats that carry files to attach (Windows Explorer's file list).
                /// </summary>
                public static readonly string[] Attachments = { "FileDrop" };
            }
        }
    }
}
