using System;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Events;

namespace TELBEZO.Hive.Cms.UI.Shared.Messages.AutoCAD
{
    /// <summary>
    /// A content was loaded into AutoCAD; carries the state of the drawing after the load.
    /// </summary>
    public class AcadContentLoadedEvent : ContentLoadedEvent
    {
        public AcadContentLoadedEvent(Guid contentId, ActiveAcadDocumentData documentData, Guid searchPageId)
            : base(contentId, searchPageId)
        {
            DocumentData = documentData;
        }

        public ActiveAcadDocumentData DocumentData { get; }

        public static AcadContentLoadedEvent Create(Guid contentId, ActiveAcadDocumentData documentData, Guid searchPageId)
            => new AcadContentLoadedEvent(contentId, documentData, searchPageId);
    }
}
