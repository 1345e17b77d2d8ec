namespace TELBEZO.Hive.Cms.Shared.Responses
{
    /// <summary>What the server returns when a session starts.</summary>
    public class StartSessionResponse
    {
    }
}
