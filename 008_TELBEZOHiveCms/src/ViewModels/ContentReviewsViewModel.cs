/*
 * Pages through a content item's reviews. Each load asks the client for the page after the last
 * one fetched, appends it to the collection behind ReviewsView, and records the server's total.
 * InitializeViewModelAsync performs the first load. The command repeats it only while more reviews
 * remain and no load is running, as judged by CanBeginNextPageLoad.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using TELBEZO.Client.Shared.Collections;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Messages;
using TELBEZO.Hive.Cms.Shared.Services;
using TELBEZO.Hive.Cms.UI.Shared.Commands;
using TELBEZO.Hive.Cms.UI.Shared.Extensions;

namespace TELBEZO.Hive.Cms.ViewModels
{
	public class ContentReviewsViewModel : ViewModelBase
	{
		private readonly ObservableRangeCollection<ContentReview> _reviews;
		private bool _canLoadMoreReviews;
		private int _currentPage;
		private int _totalContentReviews;

		/// <summary>
		/// Creates the reviews of the content (none loaded yet) and the command that loads their next page.
		/// </summary>
		public ContentReviewsViewModel(ContentDetails content)
		{
			this.Content = content;
			this._reviews = new ObservableRangeCollection<ContentReview>();
			this.ReviewsView = new System.Windows.Data.ListCollectionView(this._reviews);
			this.LoadMoreReviewsCommand = new RelayCommand(async () => await this.LoadMoreReviewsAsync(), this.CanBeginNextPageLoad);
			this.CanLoadMoreReviews = true;
		}

		/// <summary>
		/// Loads the first page of the reviews.
		/// </summary>
		public override async System.Threading.Tasks.Task InitializeViewModelAsync()
		{
			await base.InitializeViewModelAsync();
			await this.LoadMoreReviewsAsync();
		}

		/// <summary>
		/// Appends the next page of the content's reviews, and notes the total and whether more remain.
		/// </summary>
		public async System.Threading.Tasks.Task LoadMoreReviewsAsync()
		{
			this.IsBusy = true;
			try
			{
				// The page size comes from the collection itself. The page counter advances only
				// after this call returns, so a failed request leaves it unchanged and the next
				// attempt asks for the same page again.
				IPagedList<ContentReview> page = await this.Client.Contents.GetReviewsAsync(this.Content.Id, this._currentPage + 1, this._reviews.PageSize);
				this._currentPage++;
				this._reviews.AddRange(page);
				this.TotalContentReviews = page.TotalCount;
				// With a page size of 20 and a total of 45, the count runs 20, 40, 45, and this
				// turns false after the third load.
				this.CanLoadMoreReviews = this._reviews.Count < page.TotalCount;
			}
			finally
			{
				// Cleared even when the request throws, so CanBeginNextPageLoad does not keep
				// seeing a busy flag from a failed load.
				this.IsBusy = false;
			}
		}

		public bool CanLoadMoreReviews
		{
			get { return this._canLoadMoreReviews; }
			set { this._canLoadMoreReviews = value; }
		}
		public ContentDetails Content { get; }
		public System.ComponentModel.ICollectionView ReviewsView { get; }
		public System.Windows.Input.ICommand LoadMoreReviewsCommand { get; }

		public int TotalContentReviews
		{
			get { return this._totalContentReviews; }
			set { this._totalContentReviews = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CanBeginNextPageLoad()
		{
			return this.CanLoadMoreReviews && !this.IsBusy;
		}
	}
}
