namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// The unit system of a piece of content.
    /// </summary>
    public enum DisplayUnit
    {
        Metric,
        Imperial
    }
}
