namespace TELBEZO.Hive.Cms.Shared.Acad.Methods.Cms
{
    /// <summary>
    /// The values the AutoCAD content processor gives a layer it knows nothing of: layer "0" when the layers cannot be
    /// read, and a new layer that the user types.
    /// </summary>
    public static class DefaultAcadFallbacks
    {
        /// <summary>
        /// In hundredths of a millimetre: AutoCAD's default lineweight, 0.25 mm.
        /// </summary>
        public const int ByLayerLineWeight = 25;

        public const string NewLayerColor = "White";

        public const string NewLayerLinetype = "Continuous";

        public const string NewLayerLineWeight = "25";
    }
}
