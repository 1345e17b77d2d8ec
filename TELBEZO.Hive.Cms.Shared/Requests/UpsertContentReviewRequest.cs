namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Creates or updates the current user's review of a piece of content.</summary>
    public class UpsertContentReviewRequest
    {
        public int Rating { get; set; }
        public string Comment { get; set; }
    }
}
