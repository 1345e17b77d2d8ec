namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Saves a search.</summary>
    public class UpsertSavedSearchRequest
    {
    }
}
