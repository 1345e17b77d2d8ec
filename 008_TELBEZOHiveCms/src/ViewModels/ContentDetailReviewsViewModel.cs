using System;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Services;
using System.Linq;
using TELBEZO.Hive.Cms.Shared.Routes;
using TELBEZO.Hive.Cms.UI.Shared.DataTransferObjects;
using TELBEZO.Hive.Cms.UI.Shared.DataTransferObjects.Requests;
using TELBEZO.Hive.Cms.Shared.Enums;
using System.Diagnostics.CodeAnalysis;
using TELBEZO.Client.Shared.Collections;

namespace TELBEZO.Hive.Cms.ViewModels
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class ContentDetailReviewsViewModel : ViewModelBase, IContentDetailReviewsViewModel
    {
        #region Fields Private

        private OrganizationSettings _organizationSettings;
        private readonly ObservableRangeCollection<ContentReview> _reviews;
        private bool _isAdmin;
        private ContentDetails _content;
        private bool _canPostReview;
        private bool _canReview;
        private ContentReview _myContentReview;

        private readonly ICollectionView _reviewsView;
        private readonly ICommand _postReviewCommand;
        private readonly ICommand _deleteReviewCommand;
        private readonly ICommand _deleteSelectedReviewCommand;
        private readonly ICommand _editReviewCommand;
        private readonly ICommand _showMoreReviewsCommand;

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new instance of <see cref="ContentDetailReviewsViewModel"/>.
        /// </summary>
        public ContentDetailReviewsViewModel()
        {
            _reviews = new ObservableRangeCollection<ContentReview>();
            // The view wraps _reviews itself, so adding or removing reviews in the collection
            // shows up in the bound list without rebuilding the view.
            _reviewsView = new ListCollectionView(_reviews);
            _postReviewCommand = new RelayCommand(PostReview);
            _deleteReviewCommand = new RelayCommand(DeleteReview);
            _deleteSelectedReviewCommand = new RelayCommand<ContentReview>(DeleteSelectedReview);
            _showMoreReviewsCommand = new RelayCommand(ShowMoreReviews);
            // Edit shares PostReview with posting. PostReview decides between creating and editing
            // by whether MyContentReview is null.
            _editReviewCommand = new RelayCommand(PostReview);
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets/sets whether the current user is an administrator. This determines whether or
        ///     not the user can see all reviews.
        /// </summary>
        public bool IsAdmin
        {
            get { return _isAdmin; }
            set { SetProperty(ref _isAdmin, value); }
        }

        /// <summary>
        /// Gets/sets the content being detailed.
        /// </summary>
        public ContentDetails Content
        {
            get { return _content; }
            set { SetProperty(ref _content, value); }
        }

        /// <summary>
        /// Gets/sets whether or not the user can post a review.
        /// </summary>
        public bool CanPostReview
        {
            get { return _canPostReview; }
            set { SetProperty(ref _canPostReview, value); }
        }

        public bool CanReview
        {
            get { return _canReview; }
            set { SetProperty(ref _canReview, value); }
        }

        public ContentReview MyContentReview
        {
            get { return _myContentReview; }
            set { SetProperty(ref _myContentReview, value); }
        }

        /// <summary>
        ///     Gets the reviews collection.
        /// </summary>
        public ICollectionView ReviewsView
        {
            get { return _reviewsView; }
        }

        /// <summary>
        /// Gets the command to post a review.
        /// </summary>
        public ICommand PostReviewCommand
        {
            get { return _postReviewCommand; }
        }

        /// <summary>
        /// Gets the command to delete a review
        /// </summary>
        public ICommand DeleteReviewCommand
        {
            get { return _deleteReviewCommand; }
        }
        /// <summary>
        /// Gets the command to delete a selected review
        /// </summary>
        public ICommand DeleteSelectedReviewCommand
        {
            get { return _deleteSelectedReviewCommand; }
        }
        /// <summary>
        /// Gets the command to edit a review
        /// </summary>
        public ICommand EditReviewCommand
        {
            get { return _editReviewCommand; }
        }

        /// <summary>
        /// Gets the command invoked to show more reviews.
        /// </summary>
        public ICommand ShowMoreReviewsCommand
        {
            get { return _showMoreReviewsCommand; }
        }
        #endregion

        #region Methods Public

        /// <summary>
        /// Initializes view model.
        /// </summary>
        public override async Task InitializeViewModelAsync()
        {
            await base.InitializeViewModelAsync();

        }

        /// <summary>
        /// Prepares the view model for content and retrieves reviews.
        /// </summary>
        /// <param name="content">The content whose reviews are being shown.</param>
        /// <param name="organizationSettings">The organization settings.</param>
        public async Task UpdateViewModelAsync(ContentDetails content, OrganizationSettings organizationSettings)
        {
            _organizationSettings = organizationSettings;
            Content = content;

            // RequestData calls the delegate with a page size and skip count and returns the page
            // it got, which also carries the total count across all pages.
            IPagedList<ContentReview> reviews = await _reviews.RequestData(async (i_count, i_skip) =>
                                                    await this.Reviews.GetReviewsAsync(
                                                        this.Content.Id,
                                                        i_skip / i_count + 1,
                                                        i_count
                                                    )
                                                );

            // Update identifying info for each review
            foreach (ContentReview review in reviews)
            {
                // If the server is on the same machine, then the file location of the image will be used. Otherwise, the file contents will be passed down
                review.ProfileImage = new Image { OriginalSource = review.User.ProfileImagePath };
            }

            // A user can review if they are looking at the library detail page and are not a library admin
            LibraryRole role = this.Cache.Libraries.FirstOrDefault(lib => lib.Id == this.Content.OrganizationLibraryId)?.Role ?? LibraryRole.None;
            // CanReview is only assigned when the role is not Admin. For an admin it keeps
            // whatever value it had before.
            if (role != LibraryRole.Admin)
                CanReview = role != LibraryRole.None;

            // This has to run after the reviews are loaded, because it searches the loaded
            // collection for the current user's review.
            UpdateCanWriteNewReview();

            // TotalCount covers every review on the server, not just the loaded page. With 10
            // loaded out of 37, it gives 37.
            this.Content.NumberOfReviews = reviews.TotalCount; //Since the search doesn't return this no matter what, we need to update it manually.

            double rating = await this.Reviews.GetAverageRatingAsync(content.Id);
            // Math.Round rounds halves to the even number, so an average of 2.5 shows 2 and 3.5
            // shows 4. RatingExact keeps the unrounded value.
            this.Content.Rating = (int)Math.Round(rating);
            this.Content.RatingExact = rating;
        }

        /// <summary>
        /// Reloads the first page and refreshes the count and rating for the given content. Unlike
        /// UpdateViewModelAsync, it does not touch CanReview or the user's own review.
        /// </summary>
        private async Task RefreshReviews(Guid contentId)
        {
            IPagedList<ContentReview> reviews = await _reviews.RequestData(async (i_count, i_skip) =>
                                                    await this.Reviews.GetReviewsAsync(
                                                        contentId,
                                                         i_skip / i_count + 1,
                                                        i_count
                                                    )
                                                );

            // Update identifying info for each review
            foreach (ContentReview review in reviews)
            {
                // If the server is on the same machine, then the file location of the image will be used. Otherwise, the file contents will be passed down
                review.ProfileImage = new Image { OriginalSource = review.User.ProfileImagePath };
            }

            this.Content.NumberOfReviews = reviews.TotalCount; //Since the search doesn't return this no matter what, we need to update it manually.

            double rating = await this.Reviews.GetAverageRatingAsync(contentId);
            this.Content.Rating = (int)Math.Round(rating);
            this.Content.RatingExact = rating;
        }

        /// <summary>
        /// Deletes the current user's own review, so MyContentReview must be set before this runs.
        /// </summary>
        private async void DeleteReview()
        {
            await this.Reviews.DeleteReviewAsync(this.MyContentReview.ContentId, this.MyContentReview.Id);

            // The list is refreshed before UpdateCanWriteNewReview runs. Otherwise the deleted
            // review would still be found and posting would stay blocked.
            await this.RefreshReviews(this.Content.Id);

            ContentDetails content = await this.Contents.GetDetailsAsync(this.Content.Id);

            // Content is replaced with a fresh object from the server. The setter raises change
            // notification, so bindings to Content pick up the new instance.
            this.Content = content;

            UpdateCanWriteNewReview();
        }

        /// <summary>
        /// Deletes the review passed as the command parameter, which need not belong to the current
        /// user. The refresh steps follow the same order as DeleteReview.
        /// </summary>
        private async void DeleteSelectedReview(ContentReview review)
        {
            await this.Reviews.DeleteReviewAsync(review.ContentId, review.Id);

            await this.RefreshReviews(this.Content.Id);

            ContentDetails content = await this.Contents.GetDetailsAsync(this.Content.Id);

            this.Content = content;

            UpdateCanWriteNewReview();
        }

        /// <summary>
        /// Opens the review dialog for both new reviews and edits. The rating is only re-read after
        /// the awaited window call returns.
        /// </summary>
        private async void PostReview()
        {
            // The dialog's view model works with this one's services; the program's dialog presenter shows it.
            UpsertContentReviewViewModel viewModel = new UpsertContentReviewViewModel() { Client = this.Client, App = this.App, Logger = this.Logger, DialogPresenter = this.DialogPresenter, ExceptionHandler = this.ExceptionHandler, Cache = this.Cache };
            await viewModel.InitializeViewModelAsync();
            viewModel.SetOrganizationSettings(_organizationSettings);

            // With no existing review, the dialog is prepared for a new review on this content.
            // Otherwise it is filled with the user's current review to edit.
            if (this.MyContentReview == null)
                await viewModel.LoadContentReview(Content.Id);
            else
                viewModel.LoadContentReview(this.MyContentReview);

            await viewModel.DisplayReviews();

            this.DialogPresenter.ShowDialog(viewModel, this.Window);

            // The summary is fetched again after the dialog closes, so a saved, changed or
            // cancelled review is reflected from the server.
            double rating = await this.Reviews.GetAverageRatingAsync(Content.Id);
            this.Content.Rating = (int)Math.Round(rating);
            this.Content.RatingExact = rating;
            // The count here comes from the review summary, not the paged list's TotalCount used
            // elsewhere.
            this.Content.NumberOfReviews = (await this.Reviews.GetReviewsAsync(Content.Id, 1, 1)).TotalCount;
            // Lets the owning detail view model pick up the new rating and count.
            if (this.RatingCountUpdated != null)
                this.RatingCountUpdated(this, null);

            // This runs on the collection as currently loaded. A review written in the dialog only
            // counts here once it is in that collection.
            UpdateCanWriteNewReview();
        }

        private void UpdateCanWriteNewReview()
        {
            // Only pages already loaded are searched. A review of the user's on an unloaded page is
            // not found.
            ContentReview review = this._reviews.FirstOrDefault(cr => cr.UserId == App.ActiveUser.Id);
            if (review == null)
            {
                // No review from the current user was found, so posting is allowed and there is
                // nothing to edit.
                this.CanPostReview = true;
                this.MyContentReview = null;
            }
            else
            {
                // The user already has a review, so posting a second one is blocked and
                // MyContentReview points at the one to edit or delete.
                this.CanPostReview = false;
                this.MyContentReview = review;
            }
        }

        private void ShowMoreReviews()
        {
            // Appends the next page to the same collection, so the view grows instead of being
            // replaced.
            _reviews.RequestMoreData();
        }

        #endregion

        private void UpdateCanReview()
        {

        }

        /// <summary>
        /// Indicated to the higher-level detail view model that the rating count has changed.
        /// </summary>
        public event EventHandler RatingCountUpdated;
    }
}
