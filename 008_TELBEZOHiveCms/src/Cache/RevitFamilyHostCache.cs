/*
 * Holds Revit family hosts read from the client. RefreshAsync replaces the whole list, and the
 * explicit Move keeps each host's Order in step with its position.
 */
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

        public override async Task RefreshAsync()
        {
            var hosts = await _revitFamilyHostClient.GetRevitFamilyHostsAsync();

            // A null reply keeps the existing hosts instead of clearing them.
            if (hosts == null)
                return;

            Clear();
            foreach (var rc in hosts)
                Add(rc);
        }

        /// <summary>
        /// Shifts Order along the items between the two indices, then moves, so Order
        /// keeps step with position.
        /// </summary>
        void IObservableRangeCollection<RevitFamilyHost>.Move(int oldIndex, int newIndex)
        {
            var oldItem = this[oldIndex];
            var newItem = this[newIndex];
            var newOldIndex = newItem.Order;

            // Shift order of the items between the two indices
            var step = oldIndex < newIndex ? -1 : 1;
            // Example with Orders A1,B2,C3, moving index 0 to 2: step is -1, C gets 2, B gets 1,
            // then A gets the saved 3. After the move the list is B1,C2,A3. Equal indices skip the
            // loop.
            for (var j = newIndex; j != oldIndex; j += step)
                this[j].Order = this[j + step].Order;
            oldItem.Order = newOldIndex;

            // Explicit interface members cannot be called by simple name, so this calls the
            // class's own Move rather than recursing.
            Move(oldIndex, newIndex);
        }
    }
}
