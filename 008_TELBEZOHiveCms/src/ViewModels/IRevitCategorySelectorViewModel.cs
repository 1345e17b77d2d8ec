/*
 * Declares the Revit category picker on the shared item selector, set up by Configure and selected
 * by int ids.
 */
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IRevitCategorySelectorViewModel : IItemSelectorViewBase<CheckableDataItem<RevitCategory>, RevitCategory>
    {
        void Configure();
        void Select(IReadOnlyCollection<int> ids);
    }
}
