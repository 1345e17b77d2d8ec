namespace TELBEZO.Hive.Cms.Shared.Constants
{
    /// <summary>Names of the settings controls of the AutoCAD side, used as configuration keys.</summary>
    public static class AcadControlNamesConstants
    {
        /// <summary>The check box "load in viewport".</summary>
        public const string VIEWPORT_CB = "ViewportCheckBox";
    }
}
