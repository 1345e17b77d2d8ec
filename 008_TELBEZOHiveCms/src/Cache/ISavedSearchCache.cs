using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Cache
{
    /// <summary>
    /// The current user's saved searches, reloaded from the saved-search client.
    /// </summary>
    public interface ISavedSearchCache : ICache<SavedSearch>
    {
    }
}
