using System.IO;

namespace TELBEZO.Util.IOTools
{
    public static class IOTools
    {
        public static bool IsFolderExists(string folderPath) => Directory.Exists(folderPath);

        public static bool IsFileExists(string filePath) => File.Exists(filePath);

        /// <summary>
        /// Creates the folder of the file, when it does not exist.
        /// </summary>
        public static void CreateFileFolderIfNotExist(string filePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
        }

        public static void WriteAllBytesToFile(string filePath, byte[] bytes) => File.WriteAllBytes(filePath, bytes);
    }
}
