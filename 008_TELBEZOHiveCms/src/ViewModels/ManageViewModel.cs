/*
 * Backs the home screen's Manage windows. A subclass names its cache in Items and turns on the
 * changes it supports by overriding a CanX flag and the matching ItemAsync method. Each command
 * runs through RunAsync, which sets IsBusy and sends failures to the exception handler with the
 * window Title. After a successful change, the typed Name or the selection is cleared and the
 * cache is reloaded, so the list shows the server's state.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.Shared.Revit.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// The list behind a Manage window of the home screen: the cached items, reloaded from the server, and the
    /// changes the program's client serves for them (add or rename with the name typed, delete the selected item);
    /// a change the client does not serve stays disabled. The cache is reloaded after each change.
    /// </summary>
    public abstract class ManageViewModel<T> : ViewModelBase where T : class
    {
        private T _selectedItem;
        private string _name;

        protected ManageViewModel(string title)
        {
            Title = title;
            // Refresh has no can-execute check. It is enabled in every subclass, including the
            // category lists that take no changes.
            RefreshCommand = new RelayCommand(async () => await RunAsync(() => Items.RefreshAsync()));
            // Add needs both the subclass flag and some non-whitespace text. For example, a Name
            // of "   " or null keeps it disabled.
            AddCommand = new RelayCommand(async () => await RunAsync(AddAsync), () => CanAdd && !string.IsNullOrWhiteSpace(Name));
            // Rename needs a selected item as well as a name; the item's Id or SavedSearchId
            // identifies what the server renames.
            RenameCommand = new RelayCommand(async () => await RunAsync(RenameAsync), () => CanRename && SelectedItem != null && !string.IsNullOrWhiteSpace(Name));
            DeleteCommand = new RelayCommand(async () => await RunAsync(DeleteAsync), () => CanDelete && SelectedItem != null);
        }

        public abstract ICache<T> Items { get; }

        public T SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public ICommand RefreshCommand { get; }
        public ICommand AddCommand { get; }
        public ICommand RenameCommand { get; }
        public ICommand DeleteCommand { get; }

        protected virtual bool CanAdd => false;
        protected virtual bool CanRename => false;
        protected virtual bool CanDelete => false;

        /// <summary>
        /// The defaults throw. A subclass that turns on a CanX flag without overriding the matching
        /// method gets NotSupportedException on each run, and RunAsync passes it to the exception
        /// handler.
        /// </summary>
        protected virtual Task AddItemAsync(string name) => throw new NotSupportedException();
        protected virtual Task RenameItemAsync(T item, string name) => throw new NotSupportedException();
        protected virtual Task DeleteItemAsync(T item) => throw new NotSupportedException();

        /// <summary>
        /// The order matters: Name is cleared and the cache reloaded only after the server call
        /// returns. If the call throws, the typed name stays for a retry. The public Add, Rename
        /// and Delete methods do not catch exceptions themselves; only calls made through the
        /// commands are wrapped.
        /// </summary>
        public async Task AddAsync()
        {
            await AddItemAsync(Name);
            Name = null;
            await Items.RefreshAsync();
        }

        public async Task RenameAsync()
        {
            await RenameItemAsync(SelectedItem, Name);
            Name = null;
            await Items.RefreshAsync();
        }

        public async Task DeleteAsync()
        {
            await DeleteItemAsync(SelectedItem);
            // The selection is dropped before the reload, because the deleted item will not be in
            // the refreshed list.
            SelectedItem = null;
            await Items.RefreshAsync();
        }

        /// <summary>
        /// The finally block resets IsBusy after both success and failure. Exceptions are caught
        /// and not rethrown. When ExceptionHandler is null, the failure is dropped without notice.
        /// </summary>
        private async Task RunAsync(Func<Task> change)
        {
            IsBusy = true;
            try
            {
                await change();
            }
            catch (Exception ex)
            {
                // Title serves as the context of the report, for example "Manage Tags".
                ExceptionHandler?.Handle(ex, Title);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }

    /// <summary>Tags: added and renamed through the tag client.</summary>
    public class ManageTagViewModel : ManageViewModel<MyTag>
    {
        /// <summary>
        /// CanDelete is not overridden here, so DeleteCommand stays disabled for tags.
        /// </summary>
        public ManageTagViewModel() : base("Manage Tags") { }

        public override ICache<MyTag> Items => Cache.Tags;
        protected override bool CanAdd => true;
        protected override bool CanRename => true;
        protected override Task AddItemAsync(string name) => Client.Tags.CreateAsync(new CreateTagRequest { Name = name });
        protected override Task RenameItemAsync(MyTag item, string name) => Client.Tags.UpdateAsync(item.Id, new UpdateTagRequest { Name = name });
    }

    /// <summary>The user's libraries: added, renamed and deleted through the library client.</summary>
    public class ManageMyLibraryViewModel : ManageViewModel<MyLibrary>
    {
        public ManageMyLibraryViewModel() : base("Manage My Libraries") { }

        public override ICache<MyLibrary> Items => Cache.Libraries;
        protected override bool CanAdd => true;
        protected override bool CanRename => true;
        protected override bool CanDelete => true;
        protected override Task AddItemAsync(string name) => Client.Libraries.CreateAsync(new CreateLibraryRequest { Name = name });
        protected override Task RenameItemAsync(MyLibrary item, string name) => Client.Libraries.UpdateAsync(item.Id, new UpdateLibraryRequest { Name = name });
        protected override Task DeleteItemAsync(MyLibrary item) => Client.Libraries.DeleteAsync(item.Id);
    }

    /// <summary>The saved searches: renamed (keeping their scope, description and groups) and deleted.</summary>
    public class ManageSavedSearchViewModel : ManageViewModel<SavedSearch>
    {
        public ManageSavedSearchViewModel() : base("Manage Saved Searches") { }

        public override ICache<SavedSearch> Items => Cache.SavedSearches;
        protected override bool CanRename => true;
        protected override bool CanDelete => true;
        /// <summary>
        /// Unlike the other renames, this one goes through the cache's UpdateAsync. The request
        /// copies the existing Description, Scope and GroupIds so that only the name changes.
        /// </summary>
        protected override Task RenameItemAsync(SavedSearch item, string name) => Cache.SavedSearches.UpdateAsync(item.SavedSearchId,
            new UpsertSavedSearchRequest { Name = name, Description = item.Description, Scope = item.Scope, GroupIds = item.GroupIds });
        protected override Task DeleteItemAsync(SavedSearch item) => Client.SavedSearches.DeleteAsync(item.SavedSearchId);
    }

    /// <summary>The Revit categories, listed and reloaded (the server takes no changes to them).</summary>
    public class ManageRevitCategoryViewModel : ManageViewModel<RevitCategory>
    {
        public ManageRevitCategoryViewModel() : base("Revit Categories") { }

        public override ICache<RevitCategory> Items => Cache.RevitCategories;
    }

    /// <summary>The AutoCAD categories, listed and reloaded (the server takes no changes to them).</summary>
    public class ManageAcadCategoryViewModel : ManageViewModel<AcadCategory>
    {
        public ManageAcadCategoryViewModel() : base("AutoCAD Categories") { }

        public override ICache<AcadCategory> Items => Cache.AcadCategories;
    }
}
