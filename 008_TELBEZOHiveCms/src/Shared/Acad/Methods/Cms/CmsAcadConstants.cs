namespace TELBEZO.Hive.Cms.Shared.Acad.Methods.Cms
{
    /// <summary>
    /// The texts of the choices that the AutoCAD content processor (block insert settings) lists.
    /// </summary>
    public static class CmsAcadConstants
    {
        public const string AcadVaries = "Varies";

        public const string AcadYes = "Yes";

        public const string AcadNo = "No";

        public const string AcadInches = "Inches";

        public const string AcadFoot = "Feet";

        public const string AcadCustom = "Custom";

        public const string AcadInsert = "Insert";

        public const string AcadExplode = "Explode";

        /// <summary>
        /// The last entry of the layer list, to type a layer that the drawing does not have.
        /// </summary>
        public const string AcadTypeNewLayer = "Create New Layer...";

        public const string AcadDefaultColorByBlock = "ByBlock";
    }
}
