namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>The severity of a log entry.</summary>
    public enum LogType
    {
        Information,
        Warning,
        Error
    }
}
