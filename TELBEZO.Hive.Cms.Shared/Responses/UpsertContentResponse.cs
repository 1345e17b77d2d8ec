using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.Shared.Responses
{
    /// <summary>The outcome of a content upsert, with the reasons when it was refused.</summary>
    public class UpsertContentResponse
    {
        public ResponseType ResponseType { get; set; }
        public List<string> ValidationErrors { get; set; }
    }
}
