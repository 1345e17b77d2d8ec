namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// The unit system of a piece of content.
    /// </summary>
    public enum DisplayUnit
    {
        Metric,
        Imperial,

        /// <summary>
        /// The same as Imperial (US customary units), by the name the AutoCAD side gives it.
        /// </summary>
        English = Imperial
    }
}
