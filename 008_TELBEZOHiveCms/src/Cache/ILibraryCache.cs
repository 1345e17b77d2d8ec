/*
 * A cache of the user's libraries that can also group admin libraries by organization or filter
 * them by role.
 */
using TELBEZO.Hive.Cms.Shared.Models;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.Cache
{
    public interface ILibraryCache : ICache<MyLibrary>
    {
        IReadOnlyDictionary<IdName, List<MyLibrary>> GetAdminLibrariesByOrganization();
        IEnumerable<MyLibrary> GetByRole(LibraryRole role);
    }
}
