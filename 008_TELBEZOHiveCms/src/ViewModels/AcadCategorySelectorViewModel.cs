/*
 * Lists the AutoCAD categories from the category cache as checkable items, sorted by name, and
 * checks the items whose ids a caller passes in. The constructor fills Items once, through
 * PopulateItems.
 */
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using System.Collections.Generic;
using System.Linq;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class AcadCategorySelectorViewModel : ItemSelectorViewModelBase<CheckableDataItem<AcadCategory>, AcadCategory>, IAcadCategorySelectorViewModel
    {
        /// <summary>
        /// Lists the categories of the AutoCAD category cache.
        /// </summary>
        public AcadCategorySelectorViewModel(IAcadCategoryCache acadCategoryCache) : base(acadCategoryCache)
        {
            PopulateItems();
        }

        public void Configure()
        {
        }

        protected override void CreateItem() { }

        protected override void PopulateItems()
        {
            // Items appear in the order of the categories' names, not in the cache's own order.
            foreach (var x in Cache.OrderBy(i => i.Name))
            {
                var sectionData = new CheckableDataItem<AcadCategory>()
                {
                    Data = x,
                    Name = x.Name,
                };

                Items.Add(sectionData);
            }
        }

        public void Select(IReadOnlyCollection<int> ids)
        {
            if (ids == null)
            {
                return;
            }

            // Every item is set, not only the matching ones. An item outside ids becomes
            // unchecked, and an empty collection unchecks all of them. For example, ids {2, 5}
            // checks the categories with Id 2 and 5 and unchecks the rest.
            Items.ToList().ForEach(i => i.Checked = ids.Contains(i.Data.Id));
        }
    }
}
