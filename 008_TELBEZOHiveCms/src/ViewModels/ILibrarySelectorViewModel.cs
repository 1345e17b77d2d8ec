/*
 * Declares the picker of the user's libraries: Configure sets the default text, whether libraries
 * may be created and an optional role filter; libraries can be narrowed to one organization and
 * selected by id.
 */
using TELBEZO.Hive.Cms.Models;
using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface ILibrarySelectorViewModel: IItemSelectorViewBase<CheckableDataItem<MyLibrary>, MyLibrary>
    {
        void Configure(string defaultDisplayText, bool canCreateLibrary, LibraryRole? filterByRole = null);
        void FilterByOrganizationId(Guid organizationId);
        void Select(IReadOnlyCollection<Guid> ids);
    }
}
