using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Models;
using Newtonsoft.Json;

namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Creates or updates a piece of content with its files.</summary>
    public class UpsertContentRequest
    {
        /// <summary>The content to update; null to create new content.</summary>
        public Guid? ContentId { get; set; }
        /// <summary>Seconds spent preparing the main file, filled in just before sending.</summary>
        public double DurationSeconds { get; set; }

        /// <summary>The main file; sent as a stream part, not as JSON.</summary>
        [JsonIgnore]
        public UploadFile File { get; set; }

        /// <summary>The preview image, if any; sent as a stream part, not as JSON.</summary>
        [JsonIgnore]
        public UploadFile Thumbnail { get; set; }

        public List<UpsertContentFileRequest> ContentFiles { get; set; } = new List<UpsertContentFileRequest>();
    }
}
