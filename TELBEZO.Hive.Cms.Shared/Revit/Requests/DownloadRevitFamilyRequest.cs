using System;

namespace TELBEZO.Hive.Cms.Shared.Revit.Requests
{
    /// <summary>
    /// Asks for a Revit family file and its type catalog: Data is the id of the content file.
    /// </summary>
    public class DownloadRevitFamilyRequest
    {
        public Guid Data { get; set; }
    }
}
