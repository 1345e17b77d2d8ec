namespace TELBEZO.Hive.Cms.Shared.Identifiers
{
    /// <summary>The process names (without .exe) the design applications run under.</summary>
    public static class DesignApplicationProcessNames
    {
        public const string Revit = "Revit";
        public const string AutoCad = "acad";
    }
}
