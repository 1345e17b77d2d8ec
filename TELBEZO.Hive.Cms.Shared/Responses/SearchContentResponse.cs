namespace TELBEZO.Hive.Cms.Shared.Responses
{
    /// <summary>One page of content search results.</summary>
    public class SearchContentResponse
    {
        /// <summary>The contents found (what the search screen shows).</summary>
        public System.Collections.Generic.List<TELBEZO.Hive.Cms.Shared.Models.Content> Contents { get; set; }

        /// <summary>How many contents the whole search found (all its pages); null when the server does not say.</summary>
        public int? TotalCount { get; set; }
    }
}
