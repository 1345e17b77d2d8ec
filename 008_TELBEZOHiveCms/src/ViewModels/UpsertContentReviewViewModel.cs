/*
 * Drives a dialog where a user rates and comments on one content item. LoadContentReview either
 * clears the form for a new review or copies an existing review into the backing fields directly,
 * so no change events, tracking or requests fire. DisplayReviews must then be called to refresh
 * the bound Rating and Comment. Submitting sends the rating and comment through the content
 * client, stores the returned review, sets App.RefreshContent and closes the dialog. Once a Review
 * exists, each change to Rating is tracked and sent straight away.
 */
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Params;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Util.LoggingTools;
using System;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using TELBEZO.Shared.Features.Analytics;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class UpsertContentReviewViewModel : ViewModelBase
    {
        /// <summary>
        /// Creates the commands: post the review (once a rating is picked), and set the rating (its parameter).
        /// </summary>
        public UpsertContentReviewViewModel()
        {
            _postReviewCommand = new RelayCommand(SubmitReview, CanSubmitReview);
            // The command parameter may be any value Convert.ToInt32 accepts; for example, the
            // string "4" becomes rating 4, and a non-numeric string throws.
            _updateRatingCommand = new RelayCommand<object>(rating => Rating = Convert.ToInt32(rating));
        }

        public string Comment { get => _comment; set => SetProperty(ref _comment, value); }
        public ICommand PostReviewCommand { get => _postReviewCommand; }
        public int Rating
        {
            get => _rating;
            set
            {
                // The change is tracked and sent only when the value actually changed and an
                // existing review is being edited; a new review waits for PostReviewCommand.
                if (SetProperty(ref _rating, value) && Review != null)
                {
                    // Doubled braces are literal braces, so for rating 3 this builds
                    // {'ContentId':'…','NewRating':3}.
                    FeatureUsage.Track(nameof(UpsertContentReviewViewModel), nameof(UpdateRating), $"{{'ContentId':'{_contentId}','NewRating':{_rating}}}");
                    UpdateRating(_rating);
                }
            }
        }
        public ContentReview Review { get => _review; private set => SetProperty(ref _review, value); }
        public ICommand UpdateRatingCommand { get => _updateRatingCommand; }

        private Guid _contentId;
        private int _rating; 
        private string _comment;
        private readonly ICommand _postReviewCommand;
        private ContentReview _review;
        private readonly ICommand _updateRatingCommand;

        private bool CanSubmitReview()
        {
            // A new review starts at rating 0, so posting stays unavailable until a star is
            // picked.
            return Rating > 0;
        }

        private async void SubmitReview()
        {
            FeatureUsage.Track(nameof(UpsertContentReviewViewModel), nameof(SubmitReview), $"{{'ContentId':'{_contentId}', 'Rating':{_rating}}}");
            try
            {
                // The review returned by the client replaces Review, which makes later rating
                // changes go through UpdateRating.
                Review = await Client.Contents.SubmitReviewAsync(_contentId, new UpsertContentReviewRequest
                {
                    Rating = Rating,
                    Comment = Comment
                });
                // This flag asks the app to reload content after the dialog closes.
                App.RefreshContent = true;
                CloseCurrentDialog();
            }
            catch (Exception ex)
            {
                // Errors are caught here, so the async void handler does not let exceptions
                // escape, and the dialog stays open.
                DialogPresenter.ShowMessageDialog("Error: " + ex.Message, "CMS");
                Logger.LogError($"{nameof(UpsertContentReviewViewModel)} - Error submitting content review {ex.Message}");
            }
        }

        private void UpdateRating(int rating)
        {
            try
            {
                // The same request type serves both the first post and later edits, carrying the
                // current comment with the new rating.
                Client.Contents.SubmitReviewAsync(_contentId, new UpsertContentReviewRequest
                {
                    Rating = rating,
                    Comment = Comment
                });
                App.RefreshContent = true;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
        }

        private OrganizationSettings _organizationSettings;

        /// <summary>
        /// Keeps the settings of the organization whose content is reviewed.
        /// </summary>
        public void SetOrganizationSettings(OrganizationSettings organizationSettings)
        {
            _organizationSettings = organizationSettings;
        }

        /// <summary>
        /// Prepares a new review of the content: no rating, no comment.
        /// </summary>
        public Task LoadContentReview(Guid contentId)
        {
            _contentId = contentId;
            // The fields are set without the property setters, so nothing is raised until
            // DisplayReviews.
            _rating = 0;
            _comment = null;
            Review = null;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the user's review to edit: its content, rating and comment (set without sending them again).
        /// </summary>
        public void LoadContentReview(ContentReview review)
        {
            _contentId = review.ContentId;
            // Writing _rating directly avoids the Rating setter, which would resend the review
            // because Review is about to be non-null.
            _rating = review.Rating;
            _comment = review.Comment;
            Review = review;
        }

        /// <summary>
        /// Shows the loaded review (its rating and comment) in the dialog.
        /// </summary>
        public Task DisplayReviews()
        {
            OnPropertyChanged(nameof(Rating));
            OnPropertyChanged(nameof(Comment));
            return Task.CompletedTask;
        }
    }
}
