using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A user's rating and comment on a piece of content.</summary>
    public class ContentReview
    {
        public Guid Id { get; set; }
    }
}
