/*
 * Contract for a colour picker: a WPF Color selection plus a string Key.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface ISelectAcadColorViewModel : IViewModelBase, INotifyPropertyChanged
    {
        Color SelectedColor { get; set; }

        string Key { get; set; }
    }
}
