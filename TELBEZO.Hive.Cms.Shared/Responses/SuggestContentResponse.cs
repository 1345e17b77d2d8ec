namespace TELBEZO.Hive.Cms.Shared.Responses
{
    /// <summary>Search suggestions for a partial query.</summary>
    public class SuggestContentResponse
    {
        /// <summary>The contents whose names match the query.</summary>
        public System.Collections.Generic.List<TELBEZO.Hive.Cms.Shared.Models.Content> Contents { get; set; }
    }
}
