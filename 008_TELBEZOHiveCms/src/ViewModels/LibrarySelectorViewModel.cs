using System;
using System.Collections.Generic;
using System.Linq;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class LibrarySelectorViewModel : ItemSelectorViewModelBase<CheckableDataItem<MyLibrary>, MyLibrary>, ILibrarySelectorViewModel
    {
        private Guid? _organizationId;

        /// <summary>
        /// Lists the user's libraries from the library cache.
        /// </summary>
        public LibrarySelectorViewModel(ILibraryCache libraryCache) : base(libraryCache)
        {
            PopulateItems();
        }

        /// <summary>
        /// The role the listed libraries are held in; null lists libraries of every role.
        /// </summary>
        private LibraryRole? FilterByRole { get; set; }

        /// <summary>
        /// A null role shows libraries of every role.
        /// </summary>
        public void Configure(string defaultDisplayText, bool canCreateLibrary, LibraryRole? filterByRole = default)
        {
            Configure(defaultDisplayText, FilterItemHeader, canCreateLibrary, CreateItemHeader);
            FilterByRole = filterByRole;
            RefreshItemsCommand.Execute(null);
        }

        public void Select(IReadOnlyCollection<Guid> ids)
        {
            if (ids?.Count > 0)
            {
                // An id in the list checks the library with that id; the other libraries are unchecked.
                Items.ToList().ForEach(i => i.IsChecked = ids.Contains(i.DataItem.Id));
                UpdateDisplayText();
            }
        }

        public void FilterByOrganizationId(Guid organizationId)
        {
            // Clears the role filter and narrows the shown libraries to one organization.
            FilterByRole = null;
            _organizationId = organizationId;
            // A library can be created by a user who administers one of their libraries.
            CanCreateItem = Cache.Any(l => l.Role == LibraryRole.Administrator);
            RefreshItemsCommand.Execute(null);
        }

        protected override void CreateItem()
        {
            CreateItems(new List<CheckableDataItem<MyLibrary>>());
        }

        /// <summary>
        /// The cached libraries held in the role filtered by (all when none) of the organization filtered by (all
        /// when none), by name.
        /// </summary>
        protected override void PopulateItems()
        {
            foreach (var l in Cache.Where(l => l != null && (FilterByRole == null || l.Role == FilterByRole)
                                               && (_organizationId == null || l.Organization?.Id == _organizationId)).OrderBy(l => l.Name))
                Items.Add(new CheckableDataItem<MyLibrary>(l, l.Name));
        }
    }
}
