/*
 * Extends the tag item selector with a configure step that says whether tags may be created, a
 * check-all toggle, and selection by Guid ids.
 */
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface ITagSelectorViewModel : IItemSelectorViewBase<CheckableDataItem<MyTag>, MyTag>
    {
        void Configure(bool canCreateTag);

        void ToggleCheckAllItems(bool check);

        void Select(IReadOnlyCollection<Guid> ids);
    }
}
