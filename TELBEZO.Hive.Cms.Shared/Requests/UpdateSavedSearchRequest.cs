/*
 * Carries the saved search's new name, description and scope, and a list of group IDs.
 */
namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Changes a saved search.</summary>
    public class UpdateSavedSearchRequest
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public TELBEZO.Hive.Cms.Shared.Models.SavedSearchScope Scope { get; set; }

        public System.Collections.Generic.List<System.Guid> GroupIds { get; set; }
    }
}
