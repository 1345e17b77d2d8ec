using System.IO;
using TELBEZO.Hive.Cms.Shared.Constants;

namespace TELBEZO.Hive.Cms.Core
{
    /// <summary>
    /// Where HIVE CMS keeps its files on this computer, as the view models ask for them.
    /// </summary>
    public static class Configuration
    {
        /// <summary>
        /// The user's cache folder, %APPDATA%\TELBEZO\HIVE CMS\Cache; the content cache is its Contents folder.
        /// </summary>
        public static string CacheFolderPath => Path.Combine(HiveCmsConstants.HiveCmsUserDataFolderPath, HiveCmsConstants.CacheFolderName);
    }
}
