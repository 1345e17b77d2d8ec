using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Metadata read from a file before it is upserted, with the file's bytes when the content itself is uploaded.</summary>
    public class UpsertContent
    {
        public List<ContentProperty> Properties { get; set; } = new List<ContentProperty>();

        /// <summary>The file's bytes; null when only the metadata is uploaded.</summary>
        public byte[] Content { get; set; }
    }
}
