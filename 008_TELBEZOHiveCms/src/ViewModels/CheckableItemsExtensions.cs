using System.Collections.Generic;
using System.Linq;
using TELBEZO.Hive.Cms.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Check-state helpers of the item selectors' lists of checkable items.
    /// </summary>
    public static class CheckableItemsExtensions
    {
        /// <summary>
        /// Checks the items whose data is among the given data items and unchecks the rest.
        /// </summary>
        public static void CheckItemsAndUncheckRest<S>(this IEnumerable<CheckableDataItem<S>> items, IEnumerable<S> dataItems)
        {
            var toCheck = new HashSet<S>(dataItems ?? Enumerable.Empty<S>());
            foreach (var item in items)
                item.IsChecked = toCheck.Contains(item.Data);
        }
    }
}
