/*
 * A cache of file extensions held as IntIdName items, with a method that turns extension strings
 * into such items.
 */
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.Cache
{
    public interface IFileExtensionCache : ICache<IntIdName>
    {
        IReadOnlyCollection<IntIdName> FormatFileExtensionsAsIntIdName(List<string> exts);
    }
}
