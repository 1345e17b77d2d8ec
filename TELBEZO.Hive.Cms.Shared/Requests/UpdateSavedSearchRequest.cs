namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Changes a saved search.</summary>
    public class UpdateSavedSearchRequest
    {
    }
}
