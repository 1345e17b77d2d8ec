namespace TELBEZO.Hive.Cms.Shared.Analytics
{
    /// <summary>What an analytics event reports.</summary>
    public enum EventType
    {
        ContentUploaded
    }
}
