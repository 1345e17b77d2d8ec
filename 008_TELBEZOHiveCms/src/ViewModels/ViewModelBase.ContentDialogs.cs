using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// The members of the view-model base that the content dialogs (delete content, enter a content name) and the
    /// item selectors' base call beyond the foundation.
    /// </summary>
    public abstract partial class ViewModelBase
    {
        /// <summary>
        /// Sets the field and raises PropertyChanged when the value changed; true when it changed.
        /// </summary>
        protected bool RaiseAndSetIfChanged<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return NotifyPropertyChanged(ref field, value, propertyName);
        }

        /// <summary>
        /// Ends the dialog with the result already set in DialogResult (accepted when true) and closes its window.
        /// </summary>
        public void Close()
        {
            Close(DialogResult != true);
        }

        /// <summary>
        /// Writes a message of the view model (e.g. the text of a failure it has shown the user in its own words) to
        /// the program's log.
        /// </summary>
        protected void AddMessage(string message)
        {
            Log.Error(message);
        }
    }
}
