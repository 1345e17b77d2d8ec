namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Reports that a piece of content was loaded into a model.</summary>
    public class ContentLoadedRequest
    {
    }
}
