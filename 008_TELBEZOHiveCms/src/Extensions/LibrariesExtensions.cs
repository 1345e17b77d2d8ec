/*
 * Turns libraries into IdName pairs of their Id and Name; Select is lazy, so this runs only when
 * the result is enumerated.
 */
namespace TELBEZO.Hive.Cms.Extensions
{
    using TELBEZO.Hive.Cms.Shared.Models;
    using System.Collections.Generic;
    using System.Linq;

    internal static class LibrariesExtensions
    {
        internal static IEnumerable<IdName> ToIdName(this IEnumerable<MyLibrary> libraries)
        {
            return libraries.Select(lib => new IdName(lib.Id, lib.Name));
        }
    }
}
