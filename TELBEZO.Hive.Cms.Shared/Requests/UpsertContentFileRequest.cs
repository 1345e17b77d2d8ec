using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Models;
using Newtonsoft.Json;

namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>One further file of a content upsert.</summary>
    public class UpsertContentFileRequest
    {
        /// <summary>Pairs this entry with its multipart part, whose name it is.</summary>
        public string TempGuid { get; set; } = Guid.NewGuid().ToString("D");
        public string Type { get; set; }
        public string RevitExtensions { get; set; }
        public string RevitTags { get; set; }
        public double DurationSeconds { get; set; }

        [JsonIgnore]
        public UploadFile File { get; set; }

        public List<UpsertContentFileVersionRequest> ContentFileVersions { get; set; } = new List<UpsertContentFileVersionRequest>();

        public override string ToString() => $"{Type} {File}";
    }
}
