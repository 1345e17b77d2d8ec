namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Issue 17, slice Main: the base-class members the main window's view model uses.
    /// </summary>
    public partial class ViewModelBase
    {
        /// <summary>
        /// Closes the view model's window at once, whatever the dialog result (after an update, at sign-out).
        /// </summary>
        protected void ForceClose()
        {
            Window?.Close();
        }

        /// <summary>
        /// Gives a dialog's view model made here this view model's services, as the container fills them.
        /// </summary>
        protected T WithServices<T>(T viewModel) where T : ViewModelBase
        {
            viewModel.App = App;
            viewModel.Client = Client;
            viewModel.Cache = Cache;
            viewModel.Logger = Logger;
            viewModel.DialogPresenter = DialogPresenter;
            viewModel.ExceptionHandler = ExceptionHandler;
            return viewModel;
        }
    }
}
