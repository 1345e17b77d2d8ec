// Base-class members that the Revit loading-option view models (issue 17, slice RevitSelectors) call.
namespace TELBEZO.Hive.Cms.ViewModels
{
    public abstract partial class ViewModelBase
    {
        /// <summary>
        /// Tells the bindings that a property changed (the name the Revit selector view models use for OnPropertyChanged).
        /// </summary>
        protected void SendPropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Ends the dialog as cancelled and closes its window, if one shows it.
        /// </summary>
        protected void DialogCloseCancel()
        {
            Close(true);
        }
    }
}
