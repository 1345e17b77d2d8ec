using System.IO;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Shared.Factories
{
    /// <summary>Makes files ready to be sent to the CMS server.</summary>
    public static class UploadFileFactory
    {
        /// <summary>Opens a local file for reading (shared read) as an upload file named after it.</summary>
        public static UploadFile FromPath(string filePath) =>
            new UploadFile(Path.GetFileName(filePath), new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read));
    }
}
