/*
 * Declares the AutoCAD category picker on the shared item selector: Configure sets it up, and
 * Select takes category ids as ints.
 */
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Services;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.ViewModels
{    
    public interface IAcadCategorySelectorViewModel : IItemSelectorViewBase<CheckableDataItem<AcadCategory>, AcadCategory>
    {

        void Configure();
        void Select(IReadOnlyCollection<int> ids);
    }
}
