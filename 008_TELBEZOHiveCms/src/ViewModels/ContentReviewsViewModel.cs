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
	/// <summary>
	/// Holds one content item's reviews, which are loaded a page at a time into the reviews
	/// collection shown through ReviewsView.
	/// </summary>
	public class ContentReviewsViewModel : ViewModelBase
	{
		private readonly ObservableRangeCollection<ContentReview> _reviews;
		private bool _canLoadMoreReviews;
		/// <summary>
		/// Page position for paging, used alongside TotalContentReviews to track how many reviews
		/// remain.
		/// </summary>
		private int _currentPage;
		private int _totalContentReviews;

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
			return !this.CanLoadMoreReviews || !this.CanLoadMoreReviews;
		}
	}
}
