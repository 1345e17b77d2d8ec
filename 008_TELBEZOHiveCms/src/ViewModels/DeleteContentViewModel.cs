/*
 * Lets the user pick versions of one content item to delete and applies the choice to
 * Content.ContentFiles. Each version number becomes an IntIdName whose Id is that number, listed
 * newest first. UpdateSelectionCommand recomputes AreVersionsSelected and DeleteAllVersions from
 * the checked items. DeleteCommand then either closes straight away when DeleteAllVersions is set,
 * leaving ContentFiles unchanged, or removes the matching files first. It closes with DialogResult
 * true in both cases.
 */
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class DeleteContentViewModel : ItemSelectorViewModelBase<CheckableDataItem<IntIdName>, IntIdName>, IDeleteContentViewModel
    {
        /// <summary>
        /// Lists the versions (content files) of the content, newest first, for the user to choose from.
        /// </summary>
        public DeleteContentViewModel(Content content)
        {
            Content = content;
            UpdateSelectionCommand = new RelayCommand(UpdateSelection);
            DeleteCommand = new RelayCommand(Delete);
            PopulateItems();
        }

        public Content Content { get; }

        public bool DeleteAllVersions { get; set; } = true;

        public bool DeleteSelectedVersions { get; set; }

        public bool DeleteSource { get; set; }

        public bool AreVersionsSelected { get; set; }

        public ICommand UpdateSelectionCommand { get; }

        public ICommand DeleteCommand { get; }

        public override async System.Threading.Tasks.Task InitializeViewModelAsync()
        {
            await base.InitializeViewModelAsync();
            // AreVersionsSelected is false only when exactly one item is checked, and true
            // otherwise, including when none is checked.
            AreVersionsSelected = Items.Where(ci => ci.IsChecked == true).Count() == 1 ? false : true;
        }

        protected override void CreateItem() { }

        protected override void PopulateItems()
        {
            foreach (var version in Content.ContentFiles.OrderByDescending(cf => cf.Version).Select(cf => new IntIdName(cf.Version)))
            {
                var versionItem = new CheckableDataItem<IntIdName>()
                {
                    Data = version,
                    Text = version.Name,
                };

                Items.Add(versionItem);
            }
        }

        private void UpdateSelection()
        {
            var selectedversions = Items.Where(ci => ci.IsChecked == true).Select(ci => ci.Data).ToList();
            // With four versions, two or three checked gives true, while one or all four checked
            // gives false.
            AreVersionsSelected = (selectedversions.Count > 1 && selectedversions.Count < Items.Count) ? true : false;
            // This becomes true when every item is checked. It is also true when Items is empty,
            // because 0 equals 0.
            DeleteAllVersions = selectedversions.Count() == Items.Count();
        }

        private void Delete()
        {
            // When all versions are chosen, the method closes without removing anything from
            // ContentFiles.
            if (DeleteAllVersions == true)
            {
                DialogResult = true;
                Close();
                return;
            }

            var selectedVersions = Items.Where(ci => ci.IsChecked == true).Select(ci => ci.Data).ToList();

            // ToList iterates over a snapshot, so removing files from ContentFiles inside the loop
            // does not change the sequence being enumerated.
            foreach (var cf in Content.ContentFiles.ToList())
            {
                // Files are matched by version number, so every file with a selected number is
                // removed. For example, with versions 3, 2 and 1 and selections 3 and 1, only
                // version 2 remains.
                if (selectedVersions.Select(v => v.Id).Contains(cf.Version))
                {
                    Content.ContentFiles.Remove(cf);
                }
            }
            DialogResult = true;
            Close();
        }
    }
}
