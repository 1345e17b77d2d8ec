using Newtonsoft.Json;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>One version of a content file in an upsert.</summary>
    public class UpsertContentFileVersionRequest
    {
        public double DurationSeconds { get; set; }

        [JsonIgnore]
        public UploadFile File { get; set; }
    }
}
