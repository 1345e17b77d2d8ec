using System;
using System.IO;
using System.Linq;

namespace TELBEZO.Util.FileUtilities
{
    public static class FileTools
    {
        /// <summary>
        /// A new unique name, for a temporary file.
        /// </summary>
        public static string GetGuid() => Guid.NewGuid().ToString("N");
    }

    public static class FileSystem2
    {
        /// <summary>
        /// The most recently written file of the folder, or null when it has none (or does not exist).
        /// </summary>
        public static FileInfo GetMostRecentFileFromDirectory(string directoryPath)
        {
            if (string.IsNullOrEmpty(directoryPath) || !Directory.Exists(directoryPath))
            {
                return null;
            }

            return new DirectoryInfo(directoryPath).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
        }
    }
}
