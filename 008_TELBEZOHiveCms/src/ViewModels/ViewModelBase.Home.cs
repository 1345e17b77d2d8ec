namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// The members of the view-model base that the home screen (HomeViewModel) calls beyond the foundation.
    /// </summary>
    public abstract partial class ViewModelBase
    {
        /// <summary>
        /// The permissions of the signed-in user.
        /// </summary>
        protected PermissionsChecker GetPermissionsChecker()
        {
            return new PermissionsChecker(App?.ActiveUser);
        }

        /// <summary>
        /// Lets the user work with the view again once a step is done.
        /// </summary>
        protected void AllowInteraction()
        {
            IsBusy = false;
        }

        /// <summary>
        /// Ends the search box's completion: its suggestion list is closed when the view changes.
        /// </summary>
        protected void ClearEnterComplete()
        {
            if (App?.SearchBarViewModel != null)
                App.SearchBarViewModel.IsSuggestionVisible = false;
        }
    }
}
