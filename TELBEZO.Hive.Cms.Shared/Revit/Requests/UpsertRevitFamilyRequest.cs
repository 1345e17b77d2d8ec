using System.Collections.Generic;
using Newtonsoft.Json;

namespace TELBEZO.Hive.Cms.Shared.Revit.Requests
{
    /// <summary>
    /// Creates or updates a Revit family on the CMS server, with the files that go with it.
    /// </summary>
    public class UpsertRevitFamilyRequest
    {
        public List<RequestFile> Files { get; set; }

        public UpsertRevitFamilyRequest()
        {
            Files = new List<RequestFile>();
        }

        /// <summary>
        /// The request as JSON, as it is sent beside the files.
        /// </summary>
        public string AsJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
