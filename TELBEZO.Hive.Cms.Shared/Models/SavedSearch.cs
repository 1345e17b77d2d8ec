namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A search saved under a name.</summary>
    public class SavedSearch
    {
        public string Name { get; set; }

        public System.Guid SavedSearchId { get; set; }

        public string Description { get; set; }

        public SavedSearchScope Scope { get; set; }

        /// <summary>The user groups the search is shared with.</summary>
        public System.Collections.Generic.List<System.Guid> GroupIds { get; set; } = new System.Collections.Generic.List<System.Guid>();

        /// <summary>The user who saved the search; empty for a search that no one owns (it cannot be overwritten).</summary>
        public System.Guid OwnerId { get; set; }
    }
}
