using System;
using System.IO;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A file to send to the server: its name and a stream on its bytes.</summary>
    public class UploadFile
    {
        public string FileName { get; set; }
        public Stream Stream { get; set; }
        /// <summary>When the file was prepared for upload (UTC).</summary>
        public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;

        public UploadFile()
        {
        }

        public UploadFile(string fileName, Stream stream)
        {
            FileName = fileName;
            Stream = stream;
        }

        /// <summary>Seconds since the file was prepared for upload.</summary>
        public double GetDurationInSeconds() => (DateTime.UtcNow - CreatedAtUtc).TotalSeconds;

        public override string ToString() => FileName;
    }
}
