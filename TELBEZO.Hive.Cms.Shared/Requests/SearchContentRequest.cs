namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>A content search, also used for suggestions.</summary>
    public class SearchContentRequest
    {
    }
}
