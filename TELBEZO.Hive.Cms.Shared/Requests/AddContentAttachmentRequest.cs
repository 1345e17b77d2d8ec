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
    }
}
