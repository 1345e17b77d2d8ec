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
        /// Shifts Order along the tiles between the two indices before moving, so the number saved
        /// with each tile matches its new place.
        /// </summary>
        void IObservableRangeCollection<HomeTile>.Move(int oldIndex, int newIndex)
        {
            var oldItem = this[oldIndex];
            var newItem = this[newIndex];
            var newOldIndex = newItem.Order;

            // Shift order of the items between the two indices
            var step = oldIndex < newIndex ? -1 : 1;
            for (var j = newIndex; j != oldIndex; j += step)
                this[j].Order = this[j + step].Order;
            oldItem.Order = newOldIndex;

            Move(oldIndex, newIndex);
        }
    }
}
