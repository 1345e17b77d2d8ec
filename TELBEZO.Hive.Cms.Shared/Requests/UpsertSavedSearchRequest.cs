namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Saves a search.</summary>
    public class UpsertSavedSearchRequest
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public TELBEZO.Hive.Cms.Shared.Models.SavedSearchScope Scope { get; set; }

        /// <summary>The user groups to share the search with.</summary>
        public System.Collections.Generic.List<System.Guid> GroupIds { get; set; }

        /// <summary>The group the search is saved for, if any: it stays among the groups and cannot be removed.</summary>
        public System.Guid? GroupIdFilter { get; set; }
    }
}
