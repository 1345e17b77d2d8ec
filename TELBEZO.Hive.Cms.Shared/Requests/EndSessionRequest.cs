namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Ends the current session.</summary>
    public class EndSessionRequest
    {
    }
}
