using System.Collections.Generic;
using System.Linq;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Offers two fixed version choices rather than a list fetched from a service.
    /// </summary>
    public class FileVersionSelectorViewModel : ItemSelectorViewModelBase<CheckableDataItem<IntIdName>, IntIdName>
    {
        /// <summary>
        /// Lists the two versions (ids 1 and 2; 0 is no version chosen).
        /// </summary>
        public FileVersionSelectorViewModel()
        {
            PopulateItems();
        }

        /// <summary>
        /// The file extensions the filter pane's extension picker lists, handed over before this picker initializes.
        /// </summary>
        public IEnumerable<IntIdName> FileExtensions { get; set; }

        /// <summary>
        /// The id of the version chosen, 0 for none; setting it checks that version alone.
        /// </summary>
        public int SelectedFileVersion
        {
            get => CheckedDataItems.FirstOrDefault()?.Id ?? 0;
            set { CheckedDataItems = Items.Select(i => i.Data).Where(d => d.Id == value); UpdateDisplayText(); }
        }

        protected override void CreateItem() { }

        protected override void PopulateItems()
        {
            var items = new List<CheckableDataItem<IntIdName>>()
            {
                new CheckableDataItem<IntIdName>(new IntIdName(1, "Current"), "Current"),
                new CheckableDataItem<IntIdName>(new IntIdName(2, "Last Checked-In"), "Last Checked-In")
            };

            CreateItems(items);
        }

        public void Select(IReadOnlyCollection<int> ids)
        {
            // A null or empty id list leaves every check state unchanged, and matching ids are
            // only ever checked, never cleared.
            if (ids?.Count > 0)
                Items.ToList().ForEach(f => { if (ids.Contains(f.DataItem.Id)) f.IsChecked = true; });
        }
    }
}
