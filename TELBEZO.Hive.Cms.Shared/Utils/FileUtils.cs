using System.IO;

namespace TELBEZO.Hive.Cms.Shared.Utils
{
    public static class FileUtils
    {
        /// <summary>
        /// The file name of a path without its folder and its extension, e.g. "Lane" for "C:\pkt\Lane.xml".
        /// </summary>
        public static string GetNameOnlyWithoutExtension(string filePath)
        {
            return Path.GetFileNameWithoutExtension(filePath);
        }
    }
}
