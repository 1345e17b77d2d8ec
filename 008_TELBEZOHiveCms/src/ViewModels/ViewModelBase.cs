using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Base of the view models: the change-notification helpers under the names the view models
    /// call them by (SetProperty, OnPropertyChanged, RaisePropertyChanged, Set, SetField).
    /// Only the part the core's ProgressViewModel needs; the services of <see cref="IViewModelBase"/>
    /// come with the view-model layer.
    /// </summary>
    public abstract class ViewModelBase : NotifyPropertyChanged
    {
        /// <summary>
        /// Stores the value and raises PropertyChanged only when it differs from the stored one.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return NotifyPropertyChanged(ref field, value, propertyName);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }
    }
}
