namespace TELBEZO.Hive.Cms.Shared.Responses
{
    /// <summary>Search suggestions for a partial query.</summary>
    public class SuggestContentResponse
    {
    }
}
