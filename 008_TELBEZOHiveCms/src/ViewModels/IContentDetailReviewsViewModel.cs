/*
 * The reviews part of the content details, raising RatingCountUpdated.
 */
using System;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IContentDetailReviewsViewModel : IContentDetailComponentViewModel
    {
        event EventHandler RatingCountUpdated;
    }
}
