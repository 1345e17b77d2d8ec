using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Cache
{
    /// <summary>
    /// Simple cache class to use as a pass through between list of file extensions and IntIdName used for filtering
    /// </summary>
    public class FileExtensionCache : CacheBase<IntIdName>, IFileExtensionCache
    {
        private readonly IFileExtensionClient _fileExtensionClient;

        public FileExtensionCache(IFileExtensionClient fileExtensionClient, IExceptionHandler exceptionHandler)
            : base(exceptionHandler)
        {
            _fileExtensionClient = fileExtensionClient;
        }

        /// <summary>
        /// Refresh keeps the current items when the client returns null; only a non-null list
        /// clears and replaces them.
        /// </summary>
        public override async Task RefreshAsync()
        {
            var exts = await _fileExtensionClient.ReadFileExtensionsAsync();
            if (exts == null)
                return;
            Clear();
            var list = FormatFileExtensionsAsIntIdName(exts);
            foreach (var cat in list)
                Add(cat);
        }

        /// <summary>
        /// Each extension becomes an IntIdName whose Id is its position from 1, e.g. [".rfa",
        /// ".dwg"] gives 1 and 2, so Move can keep Id in step with position. Throws on a null list.
        /// </summary>
        public IReadOnlyCollection<IntIdName> FormatFileExtensionsAsIntIdName(List<string> exts)
        {
            var list = new List<IntIdName>(exts.Count);
            var id = 1;
            foreach (var ext in exts)
                list.Add(new IntIdName() { Id = id++, Name = ext});
            return list;
        }

        /// <summary>
        /// Shifts the Id values along the items between the two indices before moving, so Id follows
        /// position: moving index 0 to 2 gives the item at 0 the Id of the item at 2.
        /// </summary>
        void IObservableRangeCollection<IntIdName>.Move(int oldIndex, int newIndex)
        {
            var oldItem = this[oldIndex];
            var newItem = this[newIndex];
            var newOldIndex = newItem.Id;

            // Shift the ids of the items between the two indices, then move
            var step = oldIndex < newIndex ? -1 : 1;
            for (var j = newIndex; j != oldIndex; j += step)
                this[j].Id = this[j + step].Id;
            oldItem.Id = newOldIndex;

            // Calls the base Move, since this explicit interface method is reachable only through
            // the interface.
            Move(oldIndex, newIndex);
        }
    }
}
