/*
 * Declares the Revit family host picker on the shared item selector, set up by Configure and
 * selected by int ids.
 */
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IRevitFamilyHostSelectorViewModel : IItemSelectorViewBase<CheckableDataItem<RevitFamilyHost>, RevitFamilyHost>
    {
        void Configure();
        void Select(System.Collections.Generic.IReadOnlyCollection<int> ids);
    }
}
