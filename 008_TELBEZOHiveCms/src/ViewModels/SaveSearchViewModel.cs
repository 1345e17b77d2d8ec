/*
 * Backs a dialog that saves the current search as a new saved search or over an existing one.
 * InitializeViewModelAsync refreshes the saved-search cache and fills the list. When the dialog
 * remembers an earlier choice, it loads that search through SetSavedSearch and applies group
 * preferences through SelectGroups. Choosing a saved search copies its name, description, scope
 * and matching groups into the bound properties, while the Can flags come from those groups'
 * preference strings. Save copies the fields into the one UpsertSavedSearchRequest, passes it to
 * the cache to add or update, remembers the result and closes the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TELBEZO.Accounts.Api.Client;
using TELBEZO.Accounts.Shared.Models;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.UI.SaveSearch;
using TELBEZO.Hive.Cms.UI.Shared;

namespace TELBEZO.Hive.Cms.ViewModels;

public class SaveSearchViewModel : ViewModelBase
{
    /// <summary>
    /// A plain list, so adding or removing entries raises no change notification; RemoveGroups
    /// refreshes the group view by hand afterwards.
    /// </summary>
    public readonly List<Group> SelectedGroups;

    private readonly IAccountsClient _accountsClient;
    private readonly IHiveCmsClient _hiveCmsClient;
    private readonly ObservableRangeCollection<Group> _groups;
    private readonly ISavedSearchCache _savedSearchCache;
    private readonly ObservableRangeCollection<SavedSearch> _savedSearches;
    /// <summary>
    /// The one request object the dialog edits in place: RemoveGroups strips group ids from it and
    /// Save writes name, description, groups and sometimes scope into it before sending it.
    /// </summary>
    private readonly UpsertSavedSearchRequest _upsertSavedSearchRequest;

    private bool _canOverwrite;
    private bool _canShare;
    private string? _description;
    private bool _isShared;
    private string? _name;
    private bool _new;
    private bool _overwrite;
    private SavedSearch? _selectedSavedSearch;
    private bool _canEditDetails;
    private readonly ICollectionView _collectionView;
    private bool _canCreateNew;
    private SavedSearch _savedSearch;
    private readonly ICollectionView _groupItemsCollectionView;
    private readonly ICommand _selectGroupsCommand;
    private readonly ICommand _saveCommand;
    private ICommand? _removeGroupsCommand;

    public bool CanEditDetails
    {
        get => _canEditDetails;
        set
        {
            _canEditDetails = value;
            RaisePropertyChanged();
        }
    }

    public bool Overwrite
    {
        get => _overwrite;
        set
        {
            _overwrite = value;
            RaisePropertyChanged();
        }
    }

    public bool New
    {
        get => _new;
        set
        {
            _new = value;
            RaisePropertyChanged();
        }
    }

    public SavedSearch? SelectedSavedSearch
    {
        get => _selectedSavedSearch;
        set
        {
            _selectedSavedSearch = value;
            RaisePropertyChanged();
            // Changing the selection reloads name, description, sharing, overwrite permission and
            // groups from the chosen search; a null selection leaves the previous values in place.
            SetSavedSearch(SelectedSavedSearch);
        }
    }

    public ICollectionView SavedSearchesCollectionView => _collectionView;

    public bool CanCreateNew
    {
        get => _canCreateNew;
        set
        {
            _canCreateNew = value;
            RaisePropertyChanged();
        }
    }

    public bool CanShare
    {
        get => _canShare;
        set
        {
            _canShare = value;
            RaisePropertyChanged();
        }
    }

    public bool CanOverwrite
    {
        get => _canOverwrite;
        set
        {
            _canOverwrite = value;
            RaisePropertyChanged();
        }
    }

    public string? Name
    {
        get => _name;
        set
        {
            _name = value;
            RaisePropertyChanged();
        }
    }

    public string? Description
    {
        get => _description;
        set
        {
            _description = value;
            RaisePropertyChanged();
        }
    }

    public bool IsShared
    {
        get => _isShared;
        set
        {
            _isShared = value;
            RaisePropertyChanged();
        }
    }

    public SavedSearch? SavedSearch
    {
        get => _savedSearch;
        private set
        {
            _savedSearch = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Read from the request, so after an overwrite it reports the scope copied from the
    /// overwritten search.
    /// </summary>
    public SavedSearchScope Scope => _upsertSavedSearchRequest.Scope;
    public ICollectionView GroupItemsCollectionView => _groupItemsCollectionView;
    public ICommand SaveCommand => _saveCommand;
    public ICommand SelectGroupsCommand => _selectGroupsCommand;

    /// <summary>
    /// Whether the dialog offers to save the search as new or over a saved one (the opener sets it).
    /// </summary>
    public bool CanNameSearchChange { get; set; }

    /// <summary>
    /// The accounts the dialog's permission list added and removed in its last change.
    /// </summary>
    public List<Guid> AddedAccountIds { get; } = new List<Guid>();

    public List<Guid> RemovedAccountIds { get; } = new List<Guid>();

    /// <summary>
    /// The messages of a running save; none while none runs.
    /// </summary>
    public ProgressMessages? ProgressMessages { get; set; }

    public ICommand? RemoveGroupsCommand
    {
        get => _removeGroupsCommand;
        set
        {
            _removeGroupsCommand = value;
            RaisePropertyChanged();
        }
    }

    public SaveSearchViewModel(IAccountsClient accountsClient, IHiveCmsClient hiveCmsClient, ISavedSearchCache savedSearchCache,
        UpsertSavedSearchRequest upsertSavedSearchRequest)
    {
        _accountsClient = accountsClient;
        _hiveCmsClient = hiveCmsClient;
        _savedSearchCache = savedSearchCache;
        _upsertSavedSearchRequest = upsertSavedSearchRequest;
        SelectedGroups = new List<Group>();
        _groups = new ObservableRangeCollection<Group>();
        _savedSearches = new ObservableRangeCollection<SavedSearch>();
        _collectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(_savedSearches);
        _groupItemsCollectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(_groups);
        _selectGroupsCommand = new RelayCommand(SelectGroups);
        // Save is enabled only while CanSave holds, so Name, New, Overwrite and the selection
        // decide whether the button can run.
        _saveCommand = new RelayCommand(Save, CanSave);
        _removeGroupsCommand = new RelayCommand(RemoveGroups, CanRemoveGroups);
    }

    public override async Task InitializeViewModelAsync()
    {
        await base.InitializeViewModelAsync();

        // The cache is refreshed before it is read, so the list shows the server's current saved
        // searches rather than stale entries.
        var savedSearchesTask = _savedSearchCache.RefreshAsync();

        await savedSearchesTask;

        var savedSearches = _savedSearchCache.ToList();

        _savedSearches.Clear();
        _savedSearches.AddRange(savedSearches);

        if (SaveSearchDialog.PreviouslySelectedSavedSearch is not null)
        {
            // SetSavedSearch runs here and again through the SelectedSavedSearch setter below; the
            // second run rebuilds SelectedGroups from scratch, so the result is the same.
            SetSavedSearch(SaveSearchDialog.PreviouslySelectedSavedSearch);

            SelectedSavedSearch = SaveSearchDialog.PreviouslySelectedSavedSearch;
            
            // Run after the groups are loaded, so the Can flags reflect the remembered search's
            // groups.
            SelectGroups();
        }

        UpdateCanEditDetails();
    }

    private void UpdateCanEditDetails()
    {
        // Details are editable only when the search could be saved and sharing is allowed, e.g.
        // New with Name "Q1" but CanShare false gives false.
        CanEditDetails = CanSave() && CanShare;
    }

    private bool CanRemoveGroups()
    {
        // Groups of a shared search cannot be removed.
        return SelectedGroups.Any() && !IsShared;
    }

    private bool CanSave()
    {
        // && binds tighter than ||, so this reads (New and a non-blank name) or (Overwrite and a
        // selection); New with Name "  " is still savable if Overwrite is set and a search is
        // selected.
        return _new && !string.IsNullOrWhiteSpace(_name) ||
               (_overwrite && SelectedSavedSearch is not null);
    }

    private void RemoveGroups()
    {
        var removedGroups = new List<Group>();

        foreach (var selectedGroup in SelectedGroups)
        {
            // Groups are taken out only while the request carries a group filter, and the filtered
            // group itself is always kept; with no filter nothing is removed.
            if (_upsertSavedSearchRequest.GroupIdFilter.HasValue &&
                selectedGroup.GroupId != _upsertSavedSearchRequest.GroupIdFilter)
            {
                _upsertSavedSearchRequest.GroupIds?.RemoveAll(g => g == selectedGroup.GroupId);
                removedGroups.Add(selectedGroup);
            }
        }

        // The current item is cleared before the selected groups are removed, so the view is not
        // left pointing at a removed group.
        _groupItemsCollectionView.MoveCurrentTo(null);
        foreach (var removedGroup in removedGroups)
        {
            SelectedGroups.Remove(removedGroup);
        }

        _groupItemsCollectionView.Refresh();
        UpdateCanEditDetails();
    }

    private async void Save()
    {
        try
        {
            _upsertSavedSearchRequest.Name = Name;
            _upsertSavedSearchRequest.Description = Description;
            // New is checked first, so if both New and Overwrite are set the search is added
            // rather than overwritten.
            if (New)
            {
                // With a group filter the selected group ids are appended to the ids already on
                // the request; without one they replace the list.
                if (_upsertSavedSearchRequest.GroupIdFilter.HasValue)
                {
                    _upsertSavedSearchRequest.GroupIds.AddRange(
                        SelectedGroups.Select(a => a.GroupId));
                }
                else
                {
                    _upsertSavedSearchRequest.GroupIds = SelectedGroups.Select(a => a.GroupId).ToList();
                }

                SavedSearch = await _savedSearchCache.AddSavedSearchAsync(_upsertSavedSearchRequest);
                DialogResult = true;
                // Remembered so the next opening of the dialog starts with this search selected.
                SaveSearchDialog.PreviouslySelectedSavedSearch = SavedSearch;
                Window?.Close();
            }
            else if (Overwrite && SelectedSavedSearch is not null)
            {
                // Overwriting keeps the existing search's scope and groups, so only the name and
                // description come from the dialog.
                _upsertSavedSearchRequest.Scope = SelectedSavedSearch.Scope;
                _upsertSavedSearchRequest.GroupIds = SelectedSavedSearch.GroupIds;

                SavedSearch = await _savedSearchCache.UpdateAsync(SelectedSavedSearch.SavedSearchId, _upsertSavedSearchRequest);
                DialogResult = true;
                SaveSearchDialog.PreviouslySelectedSavedSearch = SavedSearch;
                Window?.Close();
            }
            else
            {
                // Neither mode applies, so the dialog closes reporting that nothing was saved.
                DialogResult = false;
                Window?.Close();
            }
        }
        catch (Exception exception)
        {
            ExceptionHandler?.Handle(exception);
            DialogResult = false;
            Window?.Close();
        }
    }

    private async void SetSavedSearch(SavedSearch? savedSearch)
    {
        if (savedSearch is null)
        {
            return;
        }

        SelectedGroups.Clear();
        // Ids are matched against the groups currently in the group view; ids with no group there
        // are skipped, and SingleOrDefault throws if two groups share an id.
        var groups = _groupItemsCollectionView.OfType<Group>().ToList();

        foreach (var searchGroupId in savedSearch.GroupIds)
        {
            var group = groups.SingleOrDefault(g => g.GroupId == searchGroupId);

            if (group != null)
            {
                SelectedGroups.Add(group);
            }
        }

        Name = savedSearch.Name;
        Description = savedSearch.Description;
        IsShared = savedSearch.Scope == SavedSearchScope.Shared;
        CanOverwrite = savedSearch.OwnerId != Guid.Empty;
        SavedSearch = savedSearch;
        UpdateCanEditDetails();
    }

    /// <summary>
    /// Each selected group sets the flags in turn, so when groups disagree the last group that sets
    /// a flag decides it.
    /// </summary>
    private void SelectGroups()
    {
        foreach (var group in SelectedGroups)
        {
            // When the dialog has a group name set, the sharing, creating, overwriting and editing
            // flags are cleared and the name, description and mode choices are reset.
            if (!string.IsNullOrEmpty(SaveSearchDialog.GroupName))
            {
                if ((group.Name == SaveSearchDialog.GroupName) || (group.Name != SaveSearchDialog.GroupName))
                {
                    CanShare = false;
                    CanCreateNew = false;
                    CanOverwrite = false;
                    CanEditDetails = false;
                    
                    Name = string.Empty;
                    Description = string.Empty;
                    Overwrite = false;
                    New = false;
                    RaisePropertyChanged();
                }
            }
            else if (string.IsNullOrEmpty(group.UserPreferences))
            {
                CanShare = false;
                CanCreateNew = false;
                CanOverwrite = false;
                RaisePropertyChanged();
            }
            else
            {
                // Preferences are a comma-separated list of booleans in the order share,
                // overwrite, create; "true,false" sets CanShare true and CanOverwrite false and
                // leaves CanCreateNew unchanged.
                var preferencesArray = group.UserPreferences.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                if (preferencesArray.Length > 0)
                {
                    // An entry that does not parse as a boolean leaves its flag as it was.
                    if (bool.TryParse(preferencesArray[0], out var canShare))
                    {
                        CanShare = canShare;
                    }

                    if (preferencesArray.Length > 1 && bool.TryParse(preferencesArray[1], out var canOverwrite))
                    {
                        CanOverwrite = canOverwrite;
                    }

                    if (preferencesArray.Length > 2 && bool.TryParse(preferencesArray[2], out var canCreateNew))
                    {
                        CanCreateNew = canCreateNew;
                    }

                    RaisePropertyChanged();
                }
            }
        }
    }
}
