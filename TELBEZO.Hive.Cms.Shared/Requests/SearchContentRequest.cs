namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>A content search, also used for suggestions.</summary>
    public class SearchContentRequest
    {
        /// <summary>The text the content names are searched for.</summary>
        public string Name { get; set; }

        /// <summary>The libraries searched; none searches all the user's libraries.</summary>
        public System.Collections.Generic.List<System.Guid> LibraryIds { get; set; }
    }
}
