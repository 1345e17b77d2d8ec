/*
 * Exposes a read-only collection of selected Revit project element data, alongside the common view
 * model members and change notification.
 */
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface ISelectRevitProjectElementsViewModel : IViewModelBase, INotifyPropertyChanged
    {
        IReadOnlyCollection<RevitElementData> SelectedRevitProjectElements { get; }
    }
}
