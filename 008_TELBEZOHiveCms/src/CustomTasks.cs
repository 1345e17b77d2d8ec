using System.IO;
using System.Linq;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Housekeeping of the user's local files that the settings dialog runs: the size of the cache folders and
    /// clearing them.
    /// </summary>
    public static class CustomTasks
    {
        /// <summary>
        /// Deletes every file and folder in the cache folder (the folder itself stays); nothing when it does not exist.
        /// </summary>
        public static void ClearCache()
        {
            var cache = new DirectoryInfo(Core.Configuration.CacheFolderPath);
            if (!cache.Exists)
            {
                return;
            }
            foreach (var folder in cache.GetDirectories())
            {
                folder.Delete(true);
            }
            foreach (var file in cache.GetFiles())
            {
                file.Delete();
            }
        }

        /// <summary>
        /// The total size of the files under the cache folder, in bytes, KB, MB or GB ("0 bytes" when it does not exist).
        /// </summary>
        public static string GetCacheDirectorySize()
        {
            var cache = new DirectoryInfo(Core.Configuration.CacheFolderPath);
            double size = cache.Exists ? cache.GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) : 0;
            if (size < 1024)
            {
                return size + " bytes";
            }
            string[] units = { "KB", "MB", "GB" };
            int unit = -1;
            do
            {
                size /= 1024;
                unit++;
            }
            while (size >= 1024 && unit < units.Length - 1);
            return size.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + " " + units[unit];
        }
    }
}
