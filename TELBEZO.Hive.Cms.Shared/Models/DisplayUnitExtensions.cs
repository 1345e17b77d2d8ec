namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>Display texts of unit systems.</summary>
    public static class DisplayUnitExtensions
    {
        /// <summary>"Metric" or "Imperial"; empty for none.</summary>
        public static string GetDescription(this DisplayUnit? displayUnit) => displayUnit.HasValue ? displayUnit.Value.GetDescription() : string.Empty;

        public static string GetDescription(this DisplayUnit displayUnit) => displayUnit == DisplayUnit.Metric ? "Metric" : "Imperial";
    }
}
