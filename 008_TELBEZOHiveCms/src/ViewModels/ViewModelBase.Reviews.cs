using TELBEZO.Hive.Cms.Clients;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// The base members that the review view models (issue 17, slice Reviews) use beyond the foundation: the
    /// content client under the names they call it by (its reviews, its contents), and closing the dialog that
    /// shows the view model once its work is done.
    /// </summary>
    public abstract partial class ViewModelBase
    {
        /// <summary>
        /// The reviews and ratings of contents (the content client of <see cref="Client"/>).
        /// </summary>
        protected IContentClient Reviews => Client.Contents;

        /// <summary>
        /// The contents of the CMS (the content client of <see cref="Client"/>).
        /// </summary>
        protected IContentClient Contents => Client.Contents;

        /// <summary>
        /// Ends the dialog that shows this view model as accepted and closes it.
        /// </summary>
        protected void CloseCurrentDialog()
        {
            Close(false);
        }
    }
}
