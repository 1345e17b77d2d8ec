namespace TELBEZO.Hive.Cms.Shared.Analytics
{
    /// <summary>The category of an analytics event.</summary>
    public enum EventCategory
    {
        Application,
        Session,
        FileUpload,
        FileDownload,
        Search
    }
}
