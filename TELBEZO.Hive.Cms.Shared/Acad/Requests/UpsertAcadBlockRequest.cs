using TELBEZO.Hive.Cms.Shared.Revit.Requests;

namespace TELBEZO.Hive.Cms.Shared.Acad.Requests
{
    /// <summary>
    /// Creates or updates an AutoCAD block (or palette) on the CMS server: the file to upload and whether it is published.
    /// </summary>
    public class UpsertAcadBlockRequest
    {
        public RequestFile File { get; set; }

        public bool IsPublish { get; set; }
    }
}
