using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Cache
{
    /// <summary>
    /// The current user's saved searches, reloaded from the saved-search client.
    /// </summary>
    public interface ISavedSearchCache : ICache<SavedSearch>
    {
        /// <summary>Saves a new search on the server and adds it to the cache.</summary>
        System.Threading.Tasks.Task<SavedSearch> AddSavedSearchAsync(TELBEZO.Hive.Cms.Shared.Requests.UpsertSavedSearchRequest request);

        /// <summary>Overwrites a saved search on the server and replaces it in the cache.</summary>
        System.Threading.Tasks.Task<SavedSearch> UpdateAsync(System.Guid savedSearchId, TELBEZO.Hive.Cms.Shared.Requests.UpsertSavedSearchRequest request);
    }
}
