/*
 * Lists the file extensions from the file-extension cache as checkable items, sorted by their
 * cache names. The displayed name is shortened where it contains " Files". Items can be checked by
 * id or by cache name through two Select overloads. Each overload sets every item, so items that
 * do not match are unchecked.
 */
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System.Collections.Generic;
using System.Linq;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class FileExtensionSelectorViewModel : ItemSelectorViewModelBase<CheckableDataItem<IntIdName>, IntIdName>, IFileExtensionSelectorViewModel
    {
        /// <summary>
        /// Lists the file extensions of the file-extension cache.
        /// </summary>
        public FileExtensionSelectorViewModel(IFileExtensionCache fileExtensionCache) : base(fileExtensionCache)
        {
            PopulateItems();
        }

        public void Configure()
        {
        }

        protected override void CreateItem() { }

        protected override void PopulateItems()
        {
            foreach (var x in Cache.OrderBy(i => i.Name))
            {
                // The name is cut at the first " Files". For example, "Drawing Files (*.dwg)"
                // gives IndexOf 7, and Remove(7) yields "Drawing". Names without " Files" are kept
                // whole.
                var name = x.Name.Contains(" Files") ? x.Name.Remove(x.Name.IndexOf(" Files")) : x.Name;

                var fileExtensionData = new CheckableDataItem<IntIdName>()
                {
                    Data = x,
                    Name = name,
                };

                Items.Add(fileExtensionData);
            }
        }

        public void Select(IReadOnlyCollection<int> ids)
        {
            if (ids == null)
            {
                return;
            }

            // A null ids returns earlier and leaves the checks unchanged, while an empty set
            // unchecks all items.
            Items.ToList().ForEach(i => i.Checked = ids.Contains(i.Data.Id));
        }

        public void Select(IReadOnlyCollection<string> extensions)
        {
            if (extensions == null)
            {
                return;
            }

            // This compares against Data.Name, the full cache name, not the shortened Name shown
            // in the list. So "Drawing" alone would not match "Drawing Files (*.dwg)".
            Items.ToList().ForEach(
                i => i.Checked = extensions.Contains(i.Data.Name));
        }
    }
}
