using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Requests
{
    /// <summary>
    /// Opens a file in the design application.
    /// </summary>
    public class FileOpenRequest
    {
        /// <summary>
        /// The file (its path and what the CMS knows of it).
        /// </summary>
        public ContentData File { get; set; }

        /// <summary>
        /// Whether the drawing is shown in a viewport of the current layout instead of a window of its own.
        /// </summary>
        public bool LoadInViewport { get; set; }
    }
}
