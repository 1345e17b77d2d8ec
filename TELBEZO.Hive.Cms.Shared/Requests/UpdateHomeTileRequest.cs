namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Changes a home tile.</summary>
    public class UpdateHomeTileRequest
    {
    }
}
