using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.ComponentModel;
using Infragistics.Controls.Editors;
using TELBEZO.Accounts.Shared.Models;
using TELBEZO.Accounts.Api.Client;
using TELBEZO.Client.Shared.Collections;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Client.Shared.Tools;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// GroupSelectorViewModel extends the ViewModelBase and provides
    /// Properties and Methods specific to the selection of Groups.
    /// </summary>
    public class GroupSelectorViewModel : ViewModelBase
    {
        #region Fields

        private readonly IAccountsClient _accountsClient;
        /// <summary>
        /// Holds every page loaded since the last new search; only a new search clears it.
        /// SelectGroupCount and SelectGroups both read the checked and selectable entries from
        /// here, so both only see loaded pages.
        /// </summary>
        private readonly ObservableRangeCollection<SelectableAndCheckableDataItem<Group>> _groupItems;
        /// <summary>
        /// Holds whether more groups can be loaded; SearchAsync writes it directly as well as
        /// through the property.
        /// </summary>
        private bool _canLoadMoreGroups = false;
        /// <summary>
        /// Last page fetched, starting at 1. A new search resets it to 1, and loading more requests
        /// the page after it. It is only updated after the client call returns, so a failed call
        /// leaves it unchanged.
        /// </summary>
        private int _currentPage = 1;
        #endregion

        #region Constructors 
        public GroupSelectorViewModel(IAccountsClient accountsClient)
        {
            _accountsClient = accountsClient;
            _groupItems = new ObservableRangeCollection<SelectableAndCheckableDataItem<Group>>();
            GroupItemsView = System.Windows.Data.CollectionViewSource.GetDefaultView(_groupItems);
            LoadMoreGroupsCommand = new RelayCommand(LoadMoreGroups, CanLoadMore);
            SearchGroupsCommand = new RelayCommand(SearchGroups);
            SelectGroupsCommand = new RelayCommand(SelectGroups);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// CanLoadMore returns this value, so it decides when more groups may be loaded.
        /// SearchAsync sets it after every page.
        /// </summary>
        public bool CanLoadMoreGroups
        {
            get => _canLoadMoreGroups;
            set => _canLoadMoreGroups = value;
        }

        // Collection Listener/Viewer for GroupItems.
        public ICollectionView GroupItemsView { get; }

        // Load More Groups Command
        public ICommand LoadMoreGroupsCommand { get; }

        // Search Groups Command
        public ICommand SearchGroupsCommand { get; }

        // Search Groups Query Field
        public string SearchGroupsQuery { get; set; }

        /// <summary>
        /// Gets the selected Groups.
        /// </summary>
        public IEnumerable<Group> SelectedGroups { get; private set; }

        /// <summary>
        /// Gets the Selected Groups Count.
        /// </summary>
        public int SelectGroupCount => _groupItems.Where(gi => gi.IsChecked == true && gi.IsSelectable == true).Count();

        /// <summary>
        /// Gets the Select Groups Command.
        /// </summary>
        public ICommand SelectGroupsCommand { get; }

        /// <summary>
        /// The groups loaded so far, for the dialog to check and count.
        /// </summary>
        public List<SelectableAndCheckableDataItem<Group>> GroupList => _groupItems.ToList();

        #endregion

        #region ViewModelBase Methods

        /// <summary>
        /// Executes on the ViewModel, to perform the initialization.
        /// </summary>
        public override async Task InitializeViewModelAsync()
        {
            // The first load is a new search for page 1, using whatever query is set. An unset
            // query stays null because the trim is null-conditional.
            await SearchAsync(newSearch: true);
        }

        #endregion

        #region Public Methods 

        /// <summary>
        /// Executes the group search function.
        /// </summary>
        public async Task SearchAsync(bool newSearch)
        {
            // Identify target page number.
            var pageIndex = newSearch
                // For a new search, reset page number to the first page...
                ? 1
                // Otherwise, increment page index.
                : _currentPage + 1;

            // Search Tenant Groups.
            var userGroups = await _accountsClient
                .SearchGroupsAsync(query: SearchGroupsQuery?.Trim(), pageSize: 50, page: pageIndex);

            // TotalItemCount covers all matching groups, not just this page. For example, with 120
            // matches and a page size of 50, two loaded pages hold 100 items, which is still fewer
            // than 120.
            int total = userGroups.TotalItemCount;

            // Convert Groups to DataItem
            var selectableItemsToBeAdded = userGroups
                .Select(g => new SelectableAndCheckableDataItem<Group>(g, checkIt: false, selectIt: true));

            // A new search replaces the previous results.
            if (newSearch)
                _groupItems.Clear();

            // Populate the Data Collection.
            _groupItems.AddRange(selectableItemsToBeAdded);

            // Indicate data available will be empty.
            _canLoadMoreGroups = total > _groupItems.Count();

            // Decide whether we can load Groups anymore.
            CanLoadMoreGroups = userGroups.Any();

            // Indicate new target page.
            _currentPage = pageIndex;
        }

        #endregion

        #region Private Methods 

        /// <summary>
        /// Execute the criteria validation function.
        /// </summary>
        private bool CanLoadMore() => CanLoadMoreGroups;

        /// <summary>
        /// Executes the loading of additional groups, if available.
        /// </summary>
        private async void LoadMoreGroups()
        {
            try
            {
                // Search next page.
                await this.SearchAsync(newSearch: false);
            }
            catch (Exception ex)
            {
                // The search failed; the groups loaded so far stay as they are.
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }

        /// <summary>
        /// Executes the group search function.
        /// </summary>
        private async void SearchGroups()
        {
            try
            {
                // Search new set of Groups based on Search critaeria.
                await SearchAsync(newSearch: true);
            }
            catch (Exception ex)
            {
                // The search failed; the previous results stay as they are.
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }

        /// <summary>
        /// Executes the selection of groups.
        /// </summary>
        private void SelectGroups()
        {
            // Select checked Groups.
            SelectedGroups = _groupItems
                .Where(gi => gi.IsChecked == true && gi.IsSelectable == true)
                .Select(gi => gi.Data);
        }

        #endregion
    }
}
