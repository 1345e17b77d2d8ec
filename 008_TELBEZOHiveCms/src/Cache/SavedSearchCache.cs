using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Exceptions;
using TELBEZO.Hive.Cms.Shared.Models;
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
        #endregion ISavedSearchCache Methods
    }
}
