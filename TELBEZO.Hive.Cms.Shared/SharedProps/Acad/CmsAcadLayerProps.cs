namespace TELBEZO.Hive.Cms.SharedProps.Acad
{
    /// <summary>
    /// A layer of a drawing as HIVE CMS shows and stores it: its name and properties as read from the
    /// drawing (SourceFile, LinetypeName, LineWeightName, ColorName), and the ByLayer values and locks
    /// that the content processor keeps with a block's insert settings.
    /// </summary>
    public class CmsAcadLayerProps
    {
        public string Name { get; set; }

        /// <summary>
        /// The drawing the layer was read from.
        /// </summary>
        public string SourceFile { get; set; }

        public string LinetypeName { get; set; }

        /// <summary>
        /// The lineweight by its name, e.g. "LineWeight025", "ByLayer"; "Unrecognized" for a value
        /// without a name.
        /// </summary>
        public string LineWeightName { get; set; }

        /// <summary>
        /// The colour index as text, or "ByLayer".
        /// </summary>
        public string ColorName { get; set; }

        public bool IsActive { get; set; }

        public string ByLayerColor { get; set; }

        public string ByLayerLinetype { get; set; }

        /// <summary>
        /// The lineweight in hundredths of a millimetre, e.g. 25 for 0.25 mm.
        /// </summary>
        public int ByLayerLineWeight { get; set; }

        public string ByLayerPlotStyle { get; set; }

        public bool IsByLayerLockedColor { get; set; }

        public bool IsByLayerLockedLinetype { get; set; }

        public bool IsByLayerLockedLineweight { get; set; }

        public bool IsByBlockLockedLayer { get; set; }
    }
}
