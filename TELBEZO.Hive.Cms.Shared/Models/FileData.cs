using System.IO;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A local file to attach to a support request, with the name it is sent under.</summary>
    public class FileData
    {
        public string FileName { get; set; }
        public FileInfo FileInfo { get; set; }
    }
}
