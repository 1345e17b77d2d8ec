namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>How often a new log file is started.</summary>
    public enum LogFrequency
    {
        Daily,
        Weekly,
        Monthly
    }
}
