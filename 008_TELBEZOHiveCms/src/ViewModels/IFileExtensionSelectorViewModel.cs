/*
 * Declares the file extension picker over IntIdName items; Select accepts either int ids or
 * extension strings, and Configure sets it up.
 */
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IFileExtensionSelectorViewModel : IItemSelectorViewBase<CheckableDataItem<IntIdName>, IntIdName>
    {
        void Configure();
        void Select(IReadOnlyCollection<int> ids);
        void Select(IReadOnlyCollection<string> extensions);
    }
}
