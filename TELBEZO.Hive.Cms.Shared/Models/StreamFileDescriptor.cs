using System;
using System.IO;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A local file of a piece of content, with an open stream on it.</summary>
    public class StreamFileDescriptor
    {
        public string FilePath { get; set; }
        public Stream FileStream { get; set; }
        public Guid? FileId { get; set; }
    }
}
