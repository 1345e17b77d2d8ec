namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Starts a session of the current user.</summary>
    public class StartSessionRequest
    {
    }
}
