namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Base-class members of the welcome screen and the add-content view (issue 17, slice WelcomeAddContent).
    /// </summary>
    public abstract partial class ViewModelBase
    {
        /// <summary>
        /// Shows another view model's screen: this program has no panel container, so it is shown as its
        /// dialog (the dialog presenter's), owned by this view model's window. True when it is accepted.
        /// </summary>
        protected bool OpenViewModelInPanelContainer(IViewModelBase viewModel) => DialogPresenter.ShowDialog(viewModel, Window);
    }
}
