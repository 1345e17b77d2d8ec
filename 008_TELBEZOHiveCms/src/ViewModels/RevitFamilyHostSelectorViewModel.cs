/*
 * Offers the cached Revit family hosts as a checkable list. The constructor fills the list from
 * the cache given to the base, Configure titles the picker, and Select checks hosts by id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Hive.Cms.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class RevitFamilyHostSelectorViewModel : ItemSelectorViewModelBase<CheckableDataItem<RevitFamilyHost>, RevitFamilyHost>, IRevitFamilyHostSelectorViewModel
    {
        public RevitFamilyHostSelectorViewModel(IRevitFamilyHostCache revitFamilyHostCache) : base(revitFamilyHostCache)
        {
            PopulateItems();
        }

        public void Configure()
        {
            Title = "Select Family Hosts";
        }

        protected override void CreateItem()
        {
            CreateItems(new List<CheckableDataItem<RevitFamilyHost>>());
        }

        /// <summary>
        /// Lists the family hosts of the Revit family host cache in their order.
        /// </summary>
        protected override void PopulateItems()
        {
            // Null entries are dropped before sorting, since reading Order or Name from them would
            // throw.
            foreach (var x in Cache.Where(h => h != null).OrderBy(h => h.Order))
                Items.Add(new CheckableDataItem<RevitFamilyHost>(x, x.Name));
        }

        /// <summary>
        /// Adds checks for the hosts whose id is in ids without clearing any others. Null or empty
        /// ids change nothing.
        /// </summary>
        public void Select(IReadOnlyCollection<int> ids)
        {
            if (ids?.Count > 0)
                Items.ToList().ForEach(f => { if (ids.Contains(f.DataItem.Id)) f.IsChecked = true; });
        }
    }
}
