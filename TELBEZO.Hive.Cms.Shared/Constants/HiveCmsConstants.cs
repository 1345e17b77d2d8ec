using System;
using System.IO;

namespace TELBEZO.Hive.Cms.Shared.Constants
{
    /// <summary>Names of the folders and files HIVE CMS keeps on this computer.</summary>
    public static class HiveCmsConstants
    {
        public const string CompanyFolderName = "TELBEZO";
        public const string ProductFolderName = "HIVE CMS";
        public const string CacheFolderName = "Cache";
        public const string ContentsFolderName = "Contents";

        /// <summary>The user's data folder of HIVE CMS: %APPDATA%\TELBEZO\HIVE CMS.</summary>
        public static string HiveCmsUserDataFolderPath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CompanyFolderName, ProductFolderName);
    }
}
