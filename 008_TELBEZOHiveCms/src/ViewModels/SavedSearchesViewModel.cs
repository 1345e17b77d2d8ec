/*
 * Backs a saved-search list: SavedSearchItem wrappers sit in an observable collection, which is
 * shown through its default WPF collection view and filtered by name text. Refresh reloads the
 * cache and then rebuilds the list from it. Delete asks the server to remove each selected search
 * and drops only the ones the server confirms. Execute raises ExecuteSavedSearch with a search's
 * data for a subscriber to act on. AddSavedSearch appends to the list without touching the cache.
 */
using TELBEZO.Accounts.Api.Client;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.SharedProps.Acad.Controls;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Util.LoggingTools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class SavedSearchesViewModel : ViewModelBase
    {
        private readonly IAccountsClient _accountsClient;
        private readonly ISavedSearchCache _savedSearchCache;
        private readonly IHiveCmsClient _hiveCmsClient;

        private readonly ObservableRangeCollection<SavedSearchItem> _savedSearchItems;
        private readonly ICollectionView _savedSearchItemsView;

        private readonly ICommand _executeCommand;
        private readonly ICommand _editCommand;
        private readonly ICommand _deleteCommand;
        private readonly ICommand _refreshCommand;
        private readonly ICommand _changeViewLayoutCommand;

        private string _filterText;
        private ViewLayout _viewLayout;

        public event EventHandler<SavedSearch> ExecuteSavedSearch;

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                if (value != _filterText)
                {
                    _filterText = value;
                    OnPropertyChanged(nameof(FilterText));
                    // Assigning Filter makes the view re-check every item, so the new text takes
                    // effect at once even though the same method is assigned each time.
                    _savedSearchItemsView.Filter = FilterSavedSearchItem;
                }
            }
        }

        public ViewLayout ViewLayout
        {
            get { return _viewLayout; }
            set
            {
                if (value != _viewLayout)
                {
                    _viewLayout = value;
                    OnPropertyChanged(nameof(ViewLayout));
                }
            }
        }

        public ICollectionView SavedSearchItems => _savedSearchItemsView;

        public ICommand ExecuteCommand => _executeCommand;

        public ICommand EditCommand => _editCommand;

        public ICommand DeleteCommand => _deleteCommand;

        public ICommand RefreshCommand => _refreshCommand;

        public ICommand ChangeViewLayoutCommand => _changeViewLayoutCommand;

        public SavedSearchesViewModel(IHiveCmsClient hiveCmsClient, ISavedSearchCache savedSearchCache, IAccountsClient accountsClient)
        {
            _hiveCmsClient = hiveCmsClient;
            _savedSearchCache = savedSearchCache;
            _accountsClient = accountsClient;
            _savedSearchItems = new ObservableRangeCollection<SavedSearchItem>();
            _savedSearchItemsView = System.Windows.Data.CollectionViewSource.GetDefaultView(_savedSearchItems);
            // Execute and Delete can run when at least one item is selected, and Edit only when
            // exactly one is selected.
            _executeCommand = new RelayCommand(Execute, AnyItemSelected);
            _editCommand = new RelayCommand(Edit, SingleItemSelected);
            _deleteCommand = new RelayCommand(Delete, AnyItemSelected);
            _refreshCommand = new RelayCommand(Refresh);
            _changeViewLayoutCommand = new RelayCommand<ViewLayout>(ChangeViewLayout);
        }

        /// <summary>
        /// Loads no items itself; the list fills through Refresh or AddSavedSearch.
        /// </summary>
        public override async Task InitializeViewModelAsync()
        {
            await base.InitializeViewModelAsync();
        }

        private bool AnyItemSelected()
        {
            return _savedSearchItems.Any(si => si.IsSelected);
        }

        private async void Delete()
        {
            Logger?.LogWriter?.AddEvent(SeverityLevel.Information, "Saved Searches View", "Delete Selected");

            // ToList takes a snapshot so that removing items inside the loop does not change the
            // sequence being enumerated. Deletions run one after another, and an item stays in the
            // list when the server returns false.
            foreach (var ssi in _savedSearchItems.Where(ss => ss.IsSelected).ToList())
            {
                if (await _hiveCmsClient.DeleteSavedSearchAsync(ssi.Data.SavedSearchId))
                    _savedSearchItems.Remove(ssi);
            }
        }

        private void Edit()
        {
            Logger?.LogWriter?.AddEvent(SeverityLevel.Information, "Saved Searches View", "Edit Selected");
        }

        private void Execute()
        {
            Logger?.LogWriter?.AddEvent(SeverityLevel.Information, "Saved Searches View", "Execute Selected");
           
            // If several items are selected, only the first in collection order is executed.
            var selectedItem = _savedSearchItems.Where(ss => ss.IsSelected).FirstOrDefault();
            if (selectedItem != null)
            {
                ExecuteSavedSearch?.Invoke(this, selectedItem.Data);
            }
        }

        /// <summary>
        /// Raises the event with the given search directly, without using the current selection.
        /// </summary>
        public void Execute(SavedSearch savedSearch)
        {
            ExecuteSavedSearch?.Invoke(this, savedSearch);
        }

        public void Edit(SavedSearchItem savedSearchItem)
        {
            // Select the given saved search item so the edit command triggers
            foreach (var ss in SavedSearchItems.SourceCollection.OfType<SavedSearchItem>())
            {
                // Iterates SourceCollection rather than the filtered view, so items hidden by the
                // filter are deselected too. This leaves exactly one selected item, which is what
                // SingleItemSelected requires.
                if (ss != savedSearchItem)
                    ss.IsSelected = false;
                else
                    ss.IsSelected = true;
            }

            Edit();

            // After edit make sure this item remains selected
            savedSearchItem.IsSelected = true;
        }

        private bool FilterSavedSearchItem(object item)
        {
            var ssi = item as SavedSearchItem;

            // Contains is case-sensitive: the filter "Ab" keeps "Abc" but hides "abc". A null
            // filter shows everything, and an empty string also matches every name.
            if (this.FilterText != null && !ssi.Data.Name.Contains(FilterText))
                return false;

            return true;
        }

        private bool SingleItemSelected()
        {
            return _savedSearchItems.Count(si => si.IsSelected) == 1;
        }

        private void PopulateItems()
        {
            // Creates new wrappers for every cached search, so any earlier selection is lost after
            // a rebuild.
            _savedSearchItems.Clear();
            _savedSearchItems.AddRange(
                _savedSearchCache.Select(ss => new SavedSearchItem(ss))
                );
        }

        private async void Refresh()
        {
            // Waits for the cache refresh to finish before rebuilding, so the list shows the
            // refreshed contents.
            await _savedSearchCache.RefreshAsync();
            PopulateItems();
        }

        private void ChangeViewLayout(ViewLayout vl)
        {
            ViewLayout = vl;
        }

        /// <summary>
        /// Adds a saved search (just saved on the server) to the list.
        /// </summary>
        public void AddSavedSearch(SavedSearch savedSearch) => _savedSearchItems.Add(new SavedSearchItem(savedSearch));
    }
}
