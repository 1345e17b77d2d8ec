namespace TELBEZO.Hive.Cms.Shared.Revit.Requests
{
    /// <summary>
    /// Creates or updates an element of a Revit project on the CMS server; it is sent as JSON.
    /// </summary>
    public class UpsertRevitProjectElementRequest
    {
    }
}
