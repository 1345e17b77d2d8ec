using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Views;
using ESAPI.Web.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// T wraps a data item S and adds a Checked flag and a Display string; the list, filter, check
    /// state and summary text all work on T.
    /// </summary>
    public abstract class ItemSelectorViewModelBase<T, S> : ViewModelBase,
        IItemSelectorViewBase<T, S> where T : CheckableDataItem<S>
    {
        #region Declarations

        private string _itemFilterText;
        private string _displayText;
        private bool _isDropDownOpen;
        private string _defaultDisplayText;
        protected readonly ObservableRangeCollection<T> Items;
        private readonly ICache<S> _cache;
        private ICommand _applyCommand;
        private readonly ICollectionView _itemsView;
        private string _filterItemHeader;
        private bool _canCreateItem;
        private string _createItemHeader;
        private readonly ICommand _createItemCommand;
        private readonly ICommand _refreshItemsCommand;
        private readonly ICommand _toggleCheckAllFilesCommand;

        #endregion

        protected ItemSelectorViewModelBase()
        {
            Items = new ObservableRangeCollection<T>();
            // The view is built over Items once and kept for the object's lifetime, so the filter
            // and current item stay tied to this one collection.
            _itemsView = new CollectionViewSource { Source = Items }.View;
            _itemsView.Filter += FilterItem;
            _createItemCommand = new RelayCommand(CreateItem, () => CanCreateItem);
            _refreshItemsCommand = new RelayCommand(Refresh);
            _toggleCheckAllFilesCommand = new RelayCommand<bool>(ToggleCheckAllItems);
        }

        /// <summary>
        /// A picker of the items of the given cache (Cache); a change of the cache reselects and updates the summary.
        /// </summary>
        protected ItemSelectorViewModelBase(ICache<S> cache) : this()
        {
            _cache = cache;
            if (cache != null)
                cache.CollectionChanged += Cache_CollectionChanged;
        }

        #region Abstract Methods

        protected abstract void CreateItem();

        protected abstract void PopulateItems();

        #endregion

        #region Properties

        public ICache<S> Cache => _cache;

        public ICommand ApplyCommand
        {
            get { return _applyCommand; }
            set { RaiseAndSetIfChanged(ref _applyCommand, value); }
        }

        public string ItemFilterText
        {
            get { return _itemFilterText; }
            set
            {
                // The view is re-filtered only when the text really changes, which avoids a
                // refresh when the same value is set again.
                if (RaiseAndSetIfChanged(ref _itemFilterText, value))
                    _itemsView.Refresh();
            }
        }

        public string DisplayText
        {
            get { return _displayText; }
            set { RaiseAndSetIfChanged(ref _displayText, value); }
        }

        public bool IsDropDownOpen
        {
            get { return _isDropDownOpen; }
            // Closing runs DropDownClosed only on a real change from open to closed; setting false
            // while already closed does nothing.
            set { if (!RaiseAndSetIfChanged(ref _isDropDownOpen, value)) return; if (!value) DropDownClosed(); }
        }

        public ICollectionView ItemsView
        {
            get { return _itemsView; }
        }

        public string CreateItemHeader
        {
            get { return _createItemHeader; }
            private set { RaiseAndSetIfChanged(ref _createItemHeader, value); }
        }

        public bool CanCreateItem
        {
            get { return _canCreateItem; }
            set { RaiseAndSetIfChanged(ref _canCreateItem, value); }
        }

        public string FilterItemHeader
        {
            get { return _filterItemHeader; }
            private set { RaiseAndSetIfChanged(ref _filterItemHeader, value); }
        }

        /// <summary>
        /// Items that are checked in the DataGrid (entire item)
        /// </summary>
        public IEnumerable<T> CheckedItems => Items.Where(i => i.IsChecked);

        /// <summary>
        /// Items that are checked in the DataGrid (data item only - view model holds the data item and some other props
        /// </summary>
        public IEnumerable<S> CheckedDataItems { get => Items.Where(i => i.IsChecked).Select(i => i.Data); set => Items.CheckItemsAndUncheckRest(value); }

        /// <summary>
        /// Get the data items that are checked in the DataGrid
        /// Similar to [CheckedDataItems], but will get all items if there are none checked
        /// </summary>
        public IEnumerable<S> CheckedOrAllDataItems
        {
            get
            {
                // Copied to a list once so the Checked filter runs a single time; when nothing is
                // checked, every item is returned, and an empty Items gives an empty result.
                var checkedDataItems = CheckedDataItems.ToList();
                return checkedDataItems.Count > 0 ? checkedDataItems : Items.Select(i => i.Data);
            }
        }

        /// <summary>
        /// Command associated to a button that opens the dialog for creating a new Item
        /// </summary>
        public ICommand CreateItemCommand
        {
            get { return _createItemCommand; }
        }

        public ICommand RefreshItemsCommand
        {
            get { return _refreshItemsCommand; }
        }

        /// <summary>
        /// Command associated to a the "select all" checkbox header in the [ViewGrid]
        /// </summary>
        public ICommand ToggleCheckAllItemsCommand
        {
            get { return _toggleCheckAllFilesCommand; }
        }

        #endregion

        #region Methods

        public void SelectItem(S itemToSelect)
        {
            // Matching uses Equals on S, so a value-equal copy also matches; when nothing matches,
            // the current item is kept if one is set, otherwise the first item is selected.
            var item = Items.FirstOrDefault(i => Equals(i.Data, itemToSelect));
            if (item == null)
            {
                Debug.WriteLine("WARN: Couldn't select item based on the supplied item");
                SelectFirstOrDefault();
            }
            else
            {
                ItemsView.MoveCurrentTo(item);
            }
        }

        public void SelectFirstOrDefault()
        {
            // Leaves an existing current item alone and does nothing when the list is empty.
            if (ItemsView.CurrentItem == null && Items != null && Items.Count > 0)
                ItemsView.MoveCurrentToFirst();
        }

        private void Apply()
        {
            IsDropDownOpen = false;
        }

        protected void Configure(string defaultDisplayText, string filterItemHeader, bool canCreateItem, string createItemHeader)
        {
            _defaultDisplayText = defaultDisplayText;
            DisplayText = _defaultDisplayText;
            FilterItemHeader = filterItemHeader;
            CanCreateItem = canCreateItem;
            CreateItemHeader = createItemHeader;
        }

        private bool FilterItem(object obj)
        {
            var item = obj as T;
            // Rejects anything that is not a T, so foreign objects never show in the view.
            if (Equals(item, null))
                return false;

            if (string.IsNullOrEmpty(ItemFilterText))
                return true;

            // Case-insensitive substring match; e.g. filter "wall" keeps "Curtain Wall".
            return item.Text.ToLower().Contains(ItemFilterText.ToLower());
        }

        private async void Refresh()
        {
            // The display text is recomputed after repopulating, so the summary follows the new
            // check states.
            // The list is built anew (PopulateItems adds to it); items shown with a checked item's text stay checked,
            // as a reloaded cache holds new copies of the same data.
            var checkedTexts = new HashSet<string>(CheckedItems.Select(i => i.Text));
            Items.Clear();
            PopulateItems();
            foreach (var item in Items)
                item.IsChecked = checkedTexts.Contains(item.Text);
            UpdateDisplayText();
        }

        protected void UpdateDisplayText()
        {
            var checkedItems = CheckedItems.ToList();
            var numCheckedItems = checkedItems.Count;

            if (numCheckedItems == 0)
                DisplayText = _defaultDisplayText;
            else if (numCheckedItems > 1)
                DisplayText = $"{checkedItems[0].Text} + {numCheckedItems - 1} other(s)";
            else
                DisplayText = checkedItems[0].Text;
        }

        /// <summary>
        /// Checks / unchecks all items in the list
        /// </summary>
        /// <param name="check"></param>
        public void ToggleCheckAllItems(bool check)
        {
            CheckedDataItems = check ? Items.Select(i => i.Data) : Enumerable.Empty<S>();
        }

        /// <summary>
        /// Adds the given items to the list and updates the summary text.
        /// </summary>
        protected void CreateItems(IEnumerable<T> items)
        {
            Items.AddRange(items);
            UpdateDisplayText();
        }

        /// <summary>
        /// Unchecks every item.
        /// </summary>
        public void DeselectAll()
        {
            ToggleCheckAllItems(false);
        }

        #endregion

        #region Event Handlers

        private void DropDownClosed()
        {
        }

        private void Cache_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Skipped while the view is adding or editing an item, because changing the filter or
            // selection then would interfere with that edit.
            if (((IEditableCollectionView)ItemsView).IsAddingNew || ((IEditableCollectionView)ItemsView).IsEditingItem)
                return;

            // The filter text and current item are captured before reselecting, so the same filter
            // and selection can be applied again afterward.
            var filterText = ItemFilterText;
            var checkedItem = ItemsView.CurrentItem as T;

            // Reselects only when the sender is a cache that has finished loading; a null or
            // non-cache sender skips this step.
            if ((sender as ICache<S>)?.IsLoading == false)
                SelectItem(checkedItem == null ? default(S) : checkedItem.Data);

            // Setting the same text raises no change and does not refresh the view.
            ItemFilterText = filterText;
            UpdateDisplayText();
        }

        #endregion
    }
}
