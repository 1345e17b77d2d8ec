/*
 * Internal contract, since it has no access modifier, that exposes a read-only collection of
 * selected Lisp element data.
 */
using TELBEZO.Hive.Cms.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace TELBEZO.Hive.Cms.ViewModels
{
    interface ISelectLispElementsViewModel : IViewModelBase, INotifyPropertyChanged
    {
        IReadOnlyCollection<LispElementData> SelectedLispElements { get; }
    }
}
