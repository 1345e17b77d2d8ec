using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Clients
{
    /// <summary>
    /// Saved-search calls that the saved-searches list makes on the CMS client: a delete that answers whether it was
    /// done (DELETE api/v3/savedsearch/{id} through the saved-search client).
    /// </summary>
    public static class HiveCmsClientSavedSearchExtensions
    {
        /// <summary>
        /// True once the server has deleted the search; false when it refused or did not answer in time (the failure is
        /// not thrown: the list's delete runs as async void, where a thrown failure would end the program).
        /// </summary>
        public static async Task<bool> DeleteSavedSearchAsync(this IHiveCmsClient client, Guid savedSearchId)
        {
            try
            {
                await client.SavedSearches.DeleteAsync(savedSearchId);
                return true;
            }
            catch (HttpRequestException)
            {
                return false;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
        }
    }
}
