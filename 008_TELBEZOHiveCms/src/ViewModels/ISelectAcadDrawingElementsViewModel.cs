/*
 * Exposes a read-only collection of selected AutoCAD drawing element data, alongside the common
 * view model members.
 */
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface ISelectAcadDrawingElementsViewModel : IViewModelBase, INotifyPropertyChanged
    {
        IReadOnlyCollection<AcadElementData> SelectedDrawingElements { get; }
    }
}
