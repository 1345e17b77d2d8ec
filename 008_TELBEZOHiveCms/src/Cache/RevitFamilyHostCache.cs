using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Cache
{
    public class RevitFamilyHostCache : CacheBase<RevitFamilyHost>, IRevitFamilyHostCache
    {
        private readonly IRevitFamilyHostClient _revitFamilyHostClient;

        public RevitFamilyHostCache(IRevitFamilyHostClient revitFamilyHostClient, IExceptionHandler exceptionHandler)
            : base(exceptionHandler)
        {
            _revitFamilyHostClient = revitFamilyHostClient;
        }

        /// <summary>
        /// A null result leaves the cached hosts in place; any other result replaces them all.
        /// </summary>
        public override async Task RefreshAsync()
        {
            var hosts = await _revitFamilyHostClient.GetRevitFamilyHostsAsync();

            if (hosts == null)
                return;

            Clear();
            foreach (var rc in hosts)
                Add(rc);
        }

        /// <summary>
        /// Swaps Order between the moved item and the one at the target index, then moves, so Order
        /// keeps step with position.
        /// </summary>
        void IObservableRangeCollection<RevitFamilyHost>.Move(int oldIndex, int newIndex)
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
