using System;

namespace TELBEZO.Hive.Cms.Shared.Acad.Requests
{
    /// <summary>
    /// Renames an AutoCAD block on the CMS server.
    /// </summary>
    public class RenameAcadBlockRequest
    {
        public Guid AcadBlockId { get; set; }

        public string Name { get; set; }
    }
}
