/*
 * Offers the cached Revit categories as a checkable list. The constructor fills the list from the
 * cache given to the base, Configure titles the picker, and Select checks categories by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Hive.Cms.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class RevitCategorySelectorViewModel : ItemSelectorViewModelBase<CheckableDataItem<RevitCategory>, RevitCategory>, IRevitCategorySelectorViewModel
    {
        public RevitCategorySelectorViewModel(IRevitCategoryCache revitCategoryCache) : base(revitCategoryCache)
        {
            PopulateItems();
        }

        public void Configure()
        {
            Title = "Select Revit Categories";
        }

        protected override void CreateItem()
        {
            CreateItems(new List<CheckableDataItem<RevitCategory>>());
        }

        /// <summary>
        /// Lists the categories of the Revit category cache (the server's published and private categories) by
        /// name; a category without a name is skipped.
        /// </summary>
        protected override void PopulateItems()
        {
            // The null-conditional Name makes a null cache entry count as unnamed, so it is
            // skipped as well.
            foreach (var x in Cache.Where(c => !string.IsNullOrEmpty(c?.Name)).OrderBy(c => c.Name))
                Items.Add(new CheckableDataItem<RevitCategory>(x, x.Name));
        }

        /// <summary>
        /// Checks each category whose id is in ids and leaves every other check as it was. A null
        /// or empty collection does nothing.
        /// </summary>
        public void Select(IReadOnlyCollection<int> ids)
        {
            if (ids?.Count > 0)
                Items.ToList().ForEach(f => { if (ids.Contains(f.DataItem.Id)) f.IsChecked = true; });
        }
    }
}
