namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// The general properties of a palette tool: the colour, layer, linetype, lineweight, plot style,
    /// text style and dimension style that its objects get on insertion, by name.
    /// </summary>
    public class AcadGeneralProperties
    {
        public string ColorName { get; set; }

        public string LayerName { get; set; }

        public string LineTypeName { get; set; }

        public string LineWeightName { get; set; }

        public string PlotStyle { get; set; }

        public string TextStyle { get; set; }

        public string DimStyle { get; set; }
    }
}
