using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// The part of the view-model base that the saved-search, group and user selector view models use (issue 17,
    /// slice SavedSearches).
    /// </summary>
    public abstract partial class ViewModelBase
    {
        /// <summary>
        /// Sets the field and raises PropertyChanged when the value differs (the value comes first here).
        /// </summary>
        protected bool CheckForAndInvokeOnPropertyChanged<T>(T value, ref T field, [CallerMemberName] string propertyName = null)
        {
            return SetProperty(ref field, value, propertyName);
        }
    }
}
