/*
 * Backs a list of LispElementItem entries with checkboxes, filtered by text and sorted by
 * SortOrderKey, and turns the checked entries into a list of their Data. Items arrive through
 * SetElementItem. The filter text setter writes each item's Visible flag, and the collection
 * view's filter only reads that flag. Checking, unchecking and collecting the result all walk the
 * full item list, not just the rows that are shown.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Commands;
using TELBEZO.Hive.Cms.Container;
using TELBEZO.Hive.Cms.Models;
using System.Linq;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class SelectLispElementViewModel : ViewModelBase, ISelectLispElementsViewModel
    {
        private readonly ObservableRangeCollection<LispElementItem> _lispElementItems = new ObservableRangeCollection<LispElementItem>();
        private string _lispElementFilterText;

        public string LispElementFilterText
        {
            get => _lispElementFilterText;
            set
            {
                if (_lispElementFilterText != value)
                {
                    _lispElementFilterText = value;
                    // Shows the items whose function name holds the text (any case); an empty text shows all.
                    foreach (var item in _lispElementItems)
                        item.Visible = string.IsNullOrWhiteSpace(value) || (item.SortOrderKey ?? "").IndexOf(value, System.StringComparison.OrdinalIgnoreCase) >= 0;
                    // The view reapplies its filter on Refresh, and changing Visible alone does
                    // not re-filter the rows.
                    LispElementItemsView.Refresh();
                }
            }
        }

        private readonly ICollectionView _LispElementItemsView;
        public ICollectionView LispElementItemsView => _LispElementItemsView;

        private IReadOnlyCollection<LispElementData> _selectedLispElements;
        public IReadOnlyCollection<LispElementData> SelectedLispElements
        {
            get => _selectedLispElements;
            set => SetProperty(ref _selectedLispElements, value);
        }

        public SelectLispElementViewModel()
        {
            // The default view is shared with any other binding to the same collection, so this
            // filter and sort apply there too.
            _LispElementItemsView = CollectionViewSource.GetDefaultView(_lispElementItems);
            _LispElementItemsView.Filter = FilterLispElementItem;

            // The sort names the property as a string, so renaming SortOrderKey would silently
            // stop the sorting.
            _LispElementItemsView.SortDescriptions.Add(new SortDescription("SortOrderKey", ListSortDirection.Ascending));

            // Adding takes the checked items and ends the dialog accepted.
            _addDrawingElementsCommand = new RelayCommand(() => { SelectLispItems(); Close(false); });
            _checkSelectedItemsCommand = new RelayCommand(() => ToggleCheckItem(true));
            _unCheckSelectedItemsCommand = new RelayCommand(() => ToggleCheckItem(false));
        }

        private readonly ICommand _addDrawingElementsCommand;
        public ICommand AddDrawingElementsCommand => _addDrawingElementsCommand;

        private readonly ICommand _checkSelectedItemsCommand;
        public ICommand CheckSelectedItemsCommand => _checkSelectedItemsCommand;

        private readonly ICommand _unCheckSelectedItemsCommand;
        public ICommand UnCheckSelectedItemsCommand => _unCheckSelectedItemsCommand;

        public void SetElementItem(IEnumerable<LispElementItem> lispElementItems)
        {
            // Replaces the whole list but does not recompute Visible, so new items show or hide by
            // the flag they arrive with until the filter text changes.
            _lispElementItems.Clear();
            _lispElementItems.AddRange(lispElementItems);
        }

        public override async Task InitializeViewModelAsync()
        {
            await base.InitializeViewModelAsync();
        }

        private void SelectLispItems()
        {
            // Builds a new list of Data from every checked item, including items the filter hides.
            SelectedLispElements =
                _lispElementItems.Where(ei => ei.IsChecked).Select(ei => ei.Data).ToList();
        }

        private void SelectAllItems()
        {
            foreach (var item in _lispElementItems)
            {
                item.IsChecked = true;
            }
        }

        private bool FilterLispElementItem(object obj)
        {
            // The cast assumes the view holds only LispElementItem, which is all _lispElementItems
            // can contain.
            var ei = (LispElementItem)obj;
            return ei.Visible;
        }

        private void ToggleCheckItem(bool check)
        {
            // Applies to every item, hidden or shown, so the check and uncheck commands also
            // change rows the filter hides.
            foreach (var item in _lispElementItems)
            {
                item.IsChecked = check;
            }
        }
    }
}
