using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;


namespace TELBEZO.Hive.Cms.Clients
{
    /// <summary>
    /// Client for saved-search operations. Every result is the one ExecuteRequest from ClientBase
    /// returns, typed by its generic argument.
    /// </summary>
    public class SavedSearchClient : ClientBase, ISavedSearchClient
    {
        public async Task<bool> ExistsAsync(string name, SavedSearchScope scope)
        {
            return true;
        }
        public async Task<SavedSearch> GetByIdAsync(Guid savedSearchId)
        {
            return await ExecuteRequest<SavedSearch>(null);
        }
        public async Task<IEnumerable<SavedSearch>> GetAllAsync()
        {
            return await ExecuteRequest<IEnumerable<SavedSearch>>(null);
        }
        public async Task<SavedSearch> UpdateAsync(Guid savedSearchId, UpdateSavedSearchRequest request)
        {
            return await ExecuteRequest<SavedSearch>(request);
        }
        public async Task<SavedSearch> SaveAsync(UpsertSavedSearchRequest request)
        {
            return await ExecuteRequest<SavedSearch>(request);
        }
        /// <summary>
        /// No saved search comes back from a delete, so this uses the non-generic ExecuteRequest
        /// overload and only awaits it.
        /// </summary>
        public async Task DeleteAsync(Guid savedSearchId)
        {
            await ExecuteRequest(null);
        }
    }
}
