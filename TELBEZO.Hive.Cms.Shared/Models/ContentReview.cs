using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A user's rating and comment on a piece of content.</summary>
    public class ContentReview
    {
        public Guid Id { get; set; }

        public Guid ContentId { get; set; }
        public Guid UserId { get; set; }

        /// <summary>The author of the review.</summary>
        public UserInfo User { get; set; }

        public int Rating { get; set; }
        public string Comment { get; set; }

        /// <summary>The author's picture as the program shows it; not sent by the service.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public Services.Image ProfileImage { get; set; }
    }
}
