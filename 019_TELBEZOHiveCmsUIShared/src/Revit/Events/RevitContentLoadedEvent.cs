using System;
using TELBEZO.Hive.Cms.UI.Shared.Events;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Events
{
    /// <summary>
    /// A content was loaded into Revit; carries the state of the document after the load.
    /// </summary>
    public class RevitContentLoadedEvent : ContentLoadedEvent
    {
        public RevitContentLoadedEvent(Guid contentId, ActiveRevitDocumentData documentData, Guid searchPageId)
            : base(contentId, searchPageId)
        {
            DocumentData = documentData;
        }

        public ActiveRevitDocumentData DocumentData { get; }

        public static RevitContentLoadedEvent Create(Guid contentId, ActiveRevitDocumentData documentData, Guid searchPageId)
            => new RevitContentLoadedEvent(contentId, documentData, searchPageId);
    }
}
