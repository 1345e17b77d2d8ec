using System.IO;
using Newtonsoft.Json;

namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Attaches a file to a piece of content.</summary>
    public class AddContentAttachmentRequest
    {
        public double UploadDurationSeconds { get; set; }

        /// <summary>The attachment's bytes; sent as the request body, not as JSON.</summary>
        [JsonIgnore]
        public Stream Stream { get; set; }

        public string Name { get; set; }

        public Models.ContentAttachmentType AttachmentType { get; set; }

        /// <summary>The path or address a link attachment points to (a link sends no file).</summary>
        public string Link { get; set; }
    }
}
