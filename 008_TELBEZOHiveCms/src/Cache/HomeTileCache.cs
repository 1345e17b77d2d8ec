using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Models;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Cache
{
    public class HomeTileCache : CacheBase<HomeTile>, IHomeTileCache
    {
        private readonly IHomeTileClient _homeTileClient;

        public HomeTileCache(IHomeTileClient homeTileClient, IExceptionHandler exceptionHandler)
            : base(exceptionHandler)
        {
            _homeTileClient = homeTileClient;
        }

        /// <summary>
        /// Null from the client leaves the existing tiles untouched; otherwise the list is cleared
        /// and refilled in the order received.
        /// </summary>
        public override async Task RefreshAsync()
        {
            var homeTiles = await _homeTileClient.GetHomeTilesAsync();

            if (homeTiles == null)
                return;

            Clear();
            foreach (var h in homeTiles)
                Add(h);
        }

        /// <summary>
        /// Swaps the two tiles' Order values before moving, so the number saved with each tile
        /// matches its new place.
        /// </summary>
        void IObservableRangeCollection<HomeTile>.Move(int oldIndex, int newIndex)
        {
            var oldItem = this[oldIndex];
            var newItem = this[newIndex];
            var oldOldIndex = oldItem.Order;
            var newOldIndex = newItem.Order;

            // Swap order
            oldItem.Order = newOldIndex;
            newItem.Order = oldOldIndex;

            Move(oldIndex, newIndex);
        }
    }
}
