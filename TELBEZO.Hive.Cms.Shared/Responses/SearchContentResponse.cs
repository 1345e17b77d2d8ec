namespace TELBEZO.Hive.Cms.Shared.Responses
{
    /// <summary>One page of content search results.</summary>
    public class SearchContentResponse
    {
    }
}
