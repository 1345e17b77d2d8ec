using TELBEZO.Hive.Cms.Cache;
using System.Collections.Generic;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Shared contract for filterable, checkable drop-down pickers; T wraps each data item S.
    /// </summary>
    public interface IItemSelectorViewBase<T, S> where T : Models.CheckableDataItem<S>
    {
        string ItemFilterText { get; set; }
        string DisplayText { get; set; }
        bool IsDropDownOpen { get; set; }
        System.ComponentModel.ICollectionView ItemsView { get; }
        string CreateItemHeader { get; }
        bool CanCreateItem { get; set; }
        string FilterItemHeader { get; }
        ICommand CreateItemCommand { get; }
        ICommand RefreshItemsCommand { get; }
        ICommand ToggleCheckAllItemsCommand { get; }
        void SelectFirstOrDefault();
        void ToggleCheckAllItems(bool check);
        ICache<S> Cache { get; }
        IEnumerable<T> CheckedItems { get; }
        IEnumerable<S> CheckedDataItems { get; set; }
        /// <summary>
        /// Falls back to all items when none are checked, so consumers need not handle an empty
        /// selection.
        /// </summary>
        IEnumerable<S> CheckedOrAllDataItems { get; }
        ICommand ApplyCommand { get; set; }
        void SelectItem(S itemToSelect);
        /// <summary>
        /// Loads the picker (ViewModelBase's, the filter pane calls it on each of its pickers).
        /// </summary>
        System.Threading.Tasks.Task InitializeViewModelAsync();
        /// <summary>
        /// Unchecks every item (the filter pane clears its pickers with it).
        /// </summary>
        void DeselectAll();
    }
}
