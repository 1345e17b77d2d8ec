using System;

namespace TELBEZO.Hive.Cms.Shared
{
    /// <summary>Asks the content repository for a stored file by its id (the key its hash is stored under).</summary>
    public class GetContentByHashRequest
    {
        public Guid Data { get; set; }
    }
}
