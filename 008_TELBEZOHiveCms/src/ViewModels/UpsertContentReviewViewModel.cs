using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Params;
using TELBEZO.Util.LoggingTools;
using System;
using System.Windows;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class UpsertContentReviewViewModel : ViewModelBase
    {
        public string Comment { get => _comment; set => SetProperty(ref _comment, value); }
        public ICommand PostReviewCommand { get => _postReviewCommand; }
        public int Rating
        {
            get => _rating;
            set
            {
                // An existing review gets its rating sent to the server on every change; before a
                // review is posted, the rating is only held locally until SubmitReview.
                if (SetProperty(ref _rating, value) && Review != null)
                {
                    // The event is tracked only when the value actually changed and a review
                    // exists.
                    Analytics.Client.Track(nameof(UpdateRating), $"{{'ContentId':'{_contentId}','NewRating':{_rating}}}");
                    UpdateRating(_rating);
                }
            }
        }
        public ContentReview Review { get => _review; private set => SetProperty(ref _review, value); }
        public ICommand UpdateRatingCommand { get => _updateRatingCommand; }

        private readonly Guid _contentId;
        private int _rating; 
        private string _comment;
        private readonly ICommand _postReviewCommand;
        private ContentReview _review;
        private readonly ICommand _updateRatingCommand;

        /// <summary>
        /// A rating of zero means none was picked, so posting is blocked until one is chosen.
        /// </summary>
        private bool CanSubmitReview()
        {
            return Rating > 0;
        }

        /// <summary>
        /// async void lets the command call this directly; the catch stops a failed post from
        /// escaping as an unhandled exception.
        /// </summary>
        private async void SubmitReview()
        {
            Analytics.Client.Track(nameof(SubmitReview), $"{{'ContentId':'{_contentId}', 'Rating':{_rating}}}");
            try
            {
                Review = await ContentClient.ReviewContentAsync(new ReviewContentParams
                {
                    ContentId = _contentId,
                    Rating = Rating,
                    Comment = Comment
                });
                AppState.State.RefreshContent = true;
                // The dialog closes only after the review is stored and the refresh flag is set;
                // on failure it stays open and shows the error.
                CloseCurrentDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message, "CMS", MessageBoxButton.OK, MessageBoxImage.Error);
                Logger.Error($"{nameof(UpsertContentReviewViewModel)} - Error submitting content review {ex.Message}");
            }
        }

        private void UpdateRating(int rating)
        {
            try
            {
                // The result is not awaited or checked, so the refresh flag is set whether or not
                // the update succeeded.
                ContentClient.UpdateContentReview(new UpdateContentReviewParams
                {
                    ContentId = _contentId,
                    ContentReviewId = Review.ContentReviewId,
                    Rating = rating
                });
                AppState.State.RefreshContent = true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }
        }
    }
}
