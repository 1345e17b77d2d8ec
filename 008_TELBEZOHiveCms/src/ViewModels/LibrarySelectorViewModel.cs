using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Api.Client;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels.Helpers;
using TELBEZO.Hive.Cms.Models;
using Shared;
using WpfShared;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class LibrarySelectorViewModel : ItemSelectorViewModelBase<CheckableDataItem<MyLibrary>, MyLibrary>, ILibrarySelectorViewModel
    {
        /// <summary>
        /// A null role shows libraries of every role.
        /// </summary>
        public void Configure(string defaultDisplayText, bool canCreateLibrary, LibraryRole? filterByRole = default)
        {
            DefaultDisplayText = defaultDisplayText;
            CanCreateLibrary = canCreateLibrary;
            FilterByRole = filterByRole;
        }

        public void Select(IReadOnlyCollection<Guid> ids)
        {
            if (ids?.Count > 0)
            {
                var app = DIConfig.App;
                // Items are rebuilt from the default registry, and an id in the list checks the
                // library with that id.
                if (app.DefaultRegistry.Libraries != null)
                {
                    var items = LinqUtil
                        .ForEach(app.DefaultRegistry.Libraries, l => new CheckableDataItem<MyLibrary>
                        {
                            IsChecked = ids.CheckFirstIndexMatches(lci => lci.Equals(l.Id)),
                            DataItem = l,
                            Name = l.Name,
                            IsEditing = false
                        })?.ToList();

                    CreateItems(items);
                }
            }
        }

        public void FilterByOrganizationId(Guid organizationId)
        {
            // Clears the role filter and narrows the shown libraries to one organization.
            FilterByRole = null;
            LibraryState = LibraryState.NA;
            // Show/hide view based on state
            CanCreateLibrary = DIConfig.App.IsInSignedInState && DIConfig.App.LibraryRoles.ReturnIfTrue(lr => lr?.Count > 0 && lr.CheckFirstIndexMatches(l => l.Role != null && Constants.CREATE_ROLE.EqualsNoCase(l.Role)));
            FilterCriteria = new FilterDefinitionCriteria<CheckableDataItem<MyLibrary>>(i => Nullable.Equals(i.DataItem.OrganizationId, organizationId));
        }

        protected override void CreateItem()
        {
            CreateItems(new List<CheckableDataItem<MyLibrary>>());
        }

        protected override void PopulateItems()
        {
            SetIsLoading(true);

            var tsk = new Task(() =>
            {
                // Cached organizations are used when present, and otherwise they are fetched from
                // the accounts service.
                var organizations = DIConfig.App.Organizations ?? DIConfig.Resolve<IApi>(ApiRegionType.ApiAccounts).GetOrganizations().OrganizationsRoles ?? null;
                if (organizations != null)
                {
                    // Each organization's libraries are fetched and kept when no role filter is
                    // set, when the library has no role, or when the role text equals the filter
                    // name exactly.
                    LinqUtil.ForEach(organizations, o => o.Libraries =
                        DIConfig.Resolve<IApi>(ApiRegionType.ApiAccounts).GetLibraries(organizationId: o.Organization.Id)
                        .Libraries?.Where(l => FilterByRole == null || l.Role == null || l.Role == $"{FilterByRole}")?.ToList());

                    lock (Locker)
                        PendingNewItems = GetCheckableLibraries();
                }
            });

            tsk.ContinueWith(t =>
            {
                if (t.AssertIsFaulted())
                {
                    HandlePopulatedItems();
                    SetIsLoading(false);
                }
                else
                {
                    if (t.Assert().IsBeingHandled())
                    {
                        var timer = DIConfig.Resolve<Timer>();
                        timer.IntervalElapsed += Timer_IntervalElapsed;
                        timer.SingleShot();
                    }
                    else
                    {
                        HandlePopulatedItems();
                        SetIsLoading(false);
                    }
                }
            });

            tsk.Start();
        }

        private IEnumerable<CheckableDataItem<MyLibrary>> GetCheckableLibraries()
        {
            // An organization is kept if any library passes the filter, and the filter test checks
            // a constant role list rather than that library's own role.
            return DIConfig.App.Organizations?.Where(o => LinqUtil.Any(o.Libraries, l => FilterByRole == null || (l.Role != null && Constants.LIBRARY_ROLE.CheckFirstIndexMatches(i => i.Role != null && $"{FilterByRole}".EqualsNoCase(i.Role))))).
                SelectMany(o => LinqUtil.Select(o.Libraries, l => new CheckableDataItem<MyLibrary>
                {
                    IsChecked = SelectedItems?.CheckFirstIndexMatches(lci => lci.DataItem.Id == l.Id) == true,
                    DataItem = l,
                    Name = l.Name,
                    IsVisible = l.Role == null || $"{FilterByRole}".EqualsNoCase(l.Role),
                }));
        }

        private void AppOnSignIn(object sender, EventArgs e)
        {
            SetTitle();
            // After sign-in, an item is visible only if it passes the organization filter, or no
            // filter is set, and the user holds the matching library role.
            LinqUtil.ForEach(AvailableItems, i => i.IsVisible = FilterCriteria?.MatchesCriteria(i) != false && GetIsVisible(i.DataItem));
        }

        private bool GetIsVisible(MyLibrary lib)
        {
            // A library with no role matches only a role entry that also has no role.
            return DIConfig.App.LibraryRoles.ReturnIfTrue(l => l?.Count > 0 && LinqUtil.Contains(l, lc => lc.Library.Id == lib.Id && (lib.Role == null ? lc.Role == null : lib.Role.EqualsNoCase(lc.Role))));
        }
    }
}
