/*
 * Backs a user picker: it fetches users from the accounts client 30 at a time into a bindable
 * collection, lets the view tick users and, on OK, exposes the ticked ones and closes the window.
 * Search and load-more share the _page counter. Search clears the list and sets the counter to 0,
 * so the next load fetches page 1, and each load moves the counter forward.
 * InitializeViewModelAsync must run first, because filling the roles sets SelectedRole, and its
 * setter starts the first search. Users whose ids were passed in are left out of the list.
 */
using TELBEZO.Accounts.Api.Client;
using TELBEZO.Accounts.Shared.Models;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class UserSelectorViewModel : ViewModelBase
    {
        /// <summary>
        /// Last page requested; 0 means nothing has loaded since the last Search.
        /// </summary>
        private int _page;
        private readonly IAccountsClient _accountsClient;
        private readonly IEnumerable<Guid> _selectedUserIds;

        private string _searchQuery;

        public ICollectionView UserItemsView => _userItemsView;

        internal readonly ObservableRangeCollection<SelectableAndCheckableDataItem<User>> UserItems;
        private readonly ICollectionView _userItemsView;
        private LibraryRole _selectedRole;
        private readonly List<LibraryRole> _roles;

        public string SearchQuery
        {
            get => _searchQuery;
            // Setting the query alone does not search; SearchUserCommand applies it.
            set => CheckForAndInvokeOnPropertyChanged(value, ref _searchQuery);
        }

        public LibraryRole SelectedRole
        {
            get => _selectedRole;
            // Changing the role restarts the search from page 1; assigning the same role again
            // does nothing.
            set { if (value != _selectedRole) { _selectedRole = value; OnPropertyChanged(nameof(SelectedRole)); Search(); } }
        }

        public List<LibraryRole> Roles => _roles;

        public IEnumerable<User> SelectedUsers { get; private set; }

        public bool CanLoadMore
        {
            get => _canLoadMore;
            set => CheckForAndInvokeOnPropertyChanged(value, ref _canLoadMore);
        }
        private bool _canLoadMore;

        private readonly ICommand _okCommand;
        public ICommand OkCommand => _okCommand;

        private readonly ICommand _searchUserCommand;
        public ICommand SearchUserCommand => _searchUserCommand;

        private readonly ICommand _loadMoreUsersCommand;
        public ICommand LoadMoreUsersCommand => _loadMoreUsersCommand;

        public UserSelectorViewModel(IAccountsClient accountsClient, IEnumerable<Guid> selectedUserIds)
        {
            _accountsClient = accountsClient;
            _selectedUserIds = selectedUserIds;
            _roles = new List<LibraryRole>();
            UserItems = new ObservableRangeCollection<SelectableAndCheckableDataItem<User>>();
            // The view binds to this default view over UserItems; its filter hides only null
            // entries.
            _userItemsView = System.Windows.Data.CollectionViewSource.GetDefaultView(UserItems);
            _userItemsView.Filter = FilterUser;
            _okCommand = new RelayCommand<IWindow>(Ok);
            _searchUserCommand = new RelayCommand(Search);
            _loadMoreUsersCommand = new RelayCommand(LoadMoreUser, () => CanLoadMore);
        }

        public override async Task InitializeViewModelAsync()
        {
            await base.InitializeViewModelAsync();

            // Setting the first role (in PopulateLibraryRoles) already searches.
            PopulateLibraryRoles();
        }

        private void Ok(IWindow window)
        {
            // Deferred query: it runs when SelectedUsers is enumerated, against UserItems as it is
            // at that time.
            SelectedUsers = UserItems
                .Where(ui => ui.IsChecked)
                .Select(ui => ui.Data);

            window?.Close();
        }

        private void PopulateLibraryRoles()
        {
            if (_selectedUserIds?.FirstOrDefault() != null)
                _roles.Add(LibraryRole.Editor);

            _roles.Add(LibraryRole.Commenter);
            _roles.Add(LibraryRole.Viewer);
            _roles.Add(LibraryRole.None);

            // This assignment goes through the SelectedRole setter and so starts the first search.
            SelectedRole = _roles.FirstOrDefault();
        }

        private void Search()
        {
            // Clearing first keeps results for a new query or role from mixing with pages loaded
            // earlier.
            UserItems.Clear();
            _page = 0;
            LoadMoreUser();
        }

        private async void LoadMoreUser()
        {
            // Incremented before the request, so right after Search the request is for page 1,
            // then 2, and so on.
            ++_page;
            var searchAndFilterCriteria = new SearchAndFilterCriteria()
            {
                Query = SearchQuery,
                Page = _page,
                PageSize = 30,
            };
            TELBEZO.Client.Shared.Collections.PagedList<User> pagedList;
            try
            {
                pagedList = await _accountsClient.GetUsers(searchAndFilterCriteria);
            }
            catch (Exception ex)
            {
                // The search failed; the users loaded so far stay, and the next load asks for the same page.
                System.Diagnostics.Debug.WriteLine(ex);
                --_page;
                return;
            }

            if (pagedList == null)
            {
                // A null result stops further loading until the next Search.
                CanLoadMore = false;
                return;
            }

            var sdis = from user in pagedList
                       where !_selectedUserIds.Contains(user.UserUuid)
                       select new SelectableAndCheckableDataItem<User>
                       {
                           Data = user,
                           IsChecked = _selectedUserIds.Contains(user.UserUuid)
                       };
            UserItems.AddRange(sdis);

            // Example: with TotalCount 75 and pages of 30, this stays true at 30 and 60 items and
            // becomes false at 75.
            CanLoadMore = UserItems.Count < pagedList.TotalCount;
        }

        private bool FilterUser(object userObject)
        {
            if (userObject == null)
                return false;
            return true;
        }
    }
}
