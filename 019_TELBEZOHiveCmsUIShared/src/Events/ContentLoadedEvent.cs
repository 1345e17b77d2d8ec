using System;

namespace TELBEZO.Hive.Cms.UI.Shared.Events
{
    /// <summary>
    /// A content was loaded into a design application, from the search page with the given id (Guid.Empty: none).
    /// </summary>
    public abstract class ContentLoadedEvent
    {
        protected ContentLoadedEvent(Guid contentId, Guid searchPageId)
        {
            ContentId = contentId;
            SearchPageId = searchPageId;
            LoadedAt = DateTime.Now;
        }

        public Guid ContentId { get; }

        public Guid SearchPageId { get; }

        public DateTime LoadedAt { get; }
    }
}
