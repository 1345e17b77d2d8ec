/*
 * An internal view model whose InitializeViewNames takes a list of viewport element data.
 */
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.ViewModels
{
    internal interface IRevitSheetViewsSelectorViewModel
    {
        Task InitializeViewNames(List<RevitElementData> viewports);
    }
}
