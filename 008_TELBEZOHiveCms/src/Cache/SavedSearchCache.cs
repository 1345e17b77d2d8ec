using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Exceptions;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Util.LoggingTools;
using System;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Cache
{
    /// <summary>
    /// Cache of the current user's saved searches, filled from the saved-search client on refresh.
    /// </summary>
    public class SavedSearchCache : CacheBase<SavedSearch>, ISavedSearchCache
    {
        #region Fields
        private readonly ISavedSearchClient _savedSearchClient;
        #endregion Fields

        #region Constructor
        public SavedSearchCache(ISavedSearchClient savedSearchClient, IExceptionHandler exceptionHandler)
            : base(exceptionHandler)
        {
            _savedSearchClient = savedSearchClient;
        }
        #endregion Constructor

        #region ISavedSearchCache Methods
        /// <summary>
        /// A failed fetch is logged and swallowed, so the existing items stay in place and callers
        /// never see the exception.
        /// </summary>
        public override async Task RefreshAsync()
        {
            try
            {
                var listSavedSearches = await _savedSearchClient.GetUserSavedSearches();
                RefreshRange(listSavedSearches);
            }
            catch (Exception e)
            {
                ExceptionHandler.Log(e);
            }
        }

        /// <summary>
        /// A failed save throws to the caller; the cache is changed only after the server has saved the search.
        /// </summary>
        public async Task<SavedSearch> AddSavedSearchAsync(UpsertSavedSearchRequest request)
        {
            var savedSearch = await _savedSearchClient.SaveAsync(request);
            Add(savedSearch);
            return savedSearch;
        }

        /// <summary>
        /// Sends the request's name, description, scope and groups (PUT by the search's id), and puts the server's
        /// answer in place of the cached search of that id. A failed update throws to the caller.
        /// </summary>
        public async Task<SavedSearch> UpdateAsync(Guid savedSearchId, UpsertSavedSearchRequest request)
        {
            var savedSearch = await _savedSearchClient.UpdateAsync(savedSearchId, new UpdateSavedSearchRequest
            {
                Name = request.Name,
                Description = request.Description,
                Scope = request.Scope,
                GroupIds = request.GroupIds
            });
            for (var i = 0; i < Count; i++)
            {
                if (this[i].SavedSearchId == savedSearchId)
                {
                    this[i] = savedSearch;
                }
            }

            return savedSearch;
        }
        #endregion ISavedSearchCache Methods
    }
}
