using System.Collections.Generic;
using System.Linq;
using TELBEZO.Hive.Cms.SharedProps.Acad;

namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// How a block is inserted into a drawing: the block and its source drawing, scale, rotation,
    /// prompts, units, the layer, colour, linetype, lineweight, plot style and transparency it gets,
    /// and the values of its dynamic properties; plus the insert settings that HIVE CMS keeps with it.
    /// </summary>
    public class BlockInsertData
    {
        /// <summary>
        /// A block to read from a drawing's content: the block, the drawing's bytes and the drawing's name.
        /// </summary>
        public class BlockReadConfig
        {
            public string BlockName { get; set; }

            public byte[] BlockContent { get; set; }

            public string DocumentName { get; set; }
        }

        /// <summary>
        /// Scale settings of the content processor: the Y and Z factors, or the X factor for all three.
        /// </summary>
        public class InsertSpecialOptions
        {
            public bool MatchXScaleFactor { get; set; }

            public double ScaleFactorY { get; set; }

            public double ScaleFactorZ { get; set; }
        }

        /// <summary>
        /// The name of the content (e.g. the palette tool's name).
        /// </summary>
        public string Name { get; set; }

        public string BlockName { get; set; }

        /// <summary>
        /// The drawing the block comes from.
        /// </summary>
        public string SourceFile { get; set; }

        /// <summary>
        /// The X scale, and the Y and Z scales where those are 0. 1 until set.
        /// </summary>
        public double ScaleFactor { get; set; }

        public double ScaleFactorY { get; set; }

        public double ScaleFactorZ { get; set; }

        /// <summary>
        /// The rotation in degrees.
        /// </summary>
        public double Rotation { get; set; }

        /// <summary>
        /// 1 to ask the user for the rotation, 0 not to.
        /// </summary>
        public int PromptForRotation { get; set; }

        /// <summary>
        /// 1 to ask the user for the scale, 0 not to.
        /// </summary>
        public int PromptForScale { get; set; }

        /// <summary>
        /// The auxiliary scale as the number of an <see cref="InsertAuxScale"/>.
        /// </summary>
        public int AuxilliaryScale { get; set; }

        /// <summary>
        /// 1 to explode the block reference after insertion, 0 not to.
        /// </summary>
        public int ExplodeOnInsert { get; set; }

        /// <summary>
        /// The block's units as an AutoCAD UnitsValue (INSUNITS) number; 0 for none.
        /// </summary>
        public int InsertUnits { get; set; }

        /// <summary>
        /// The layer by name, "Cur" for the current layer; none to leave the layer as it is.
        /// </summary>
        public string LayerName { get; set; }

        /// <summary>
        /// The colour: a colour index, "r g b", a colour name, or one of <see cref="InsertColorEnum"/>.
        /// </summary>
        public string ColorName { get; set; }

        public string LineTypeName { get; set; }

        public string LineWeightName { get; set; }

        public string PlotStyle { get; set; }

        /// <summary>
        /// The transparency of a layer created for the block, as text.
        /// </summary>
        public string Transparency { get; set; }

        /// <summary>
        /// The values to give the block's dynamic properties, by property name.
        /// </summary>
        public List<AcadPropertyBag> DynamicProperties { get; set; }

        public byte[] PreviewImage { get; set; }

        /// <summary>
        /// The version of the source drawing's file format.
        /// </summary>
        public int? Version { get; set; }

        /// <summary>
        /// The source drawing's measurement system (MEASUREMENT): 0 English, 1 metric.
        /// </summary>
        public int SystemMeasure { get; set; }

        /// <summary>
        /// The name of a new layer to insert the block on.
        /// </summary>
        public string NewLayer { get; set; }

        /// <summary>
        /// The layer and its ByLayer values chosen in the content processor.
        /// </summary>
        public CmsAcadLayerProps LayerProps { get; set; }

        /// <summary>
        /// The measurement chosen in the content processor, by its index.
        /// </summary>
        public int Measurement { get; set; }

        /// <summary>
        /// The units chosen in the content processor, by their index.
        /// </summary>
        public int InsUnits { get; set; }

        /// <summary>
        /// The explode option chosen in the content processor, by its index; none when not chosen.
        /// </summary>
        public int? ExplodeOption { get; set; }

        /// <summary>
        /// The multiplier of the auxiliary scale chosen in the content processor (e.g. 12 for inches).
        /// </summary>
        public double AuxScale { get; set; }

        public InsertSpecialOptions SpecialOptions { get; set; }

        /// <summary>
        /// Numeric properties of the block to upload with it, by name.
        /// </summary>
        public Dictionary<string, double> NumericBlockProps { get; set; }

        /// <summary>
        /// Text properties of the block to upload with it, by name.
        /// </summary>
        public Dictionary<string, string> StringBlockProps { get; set; }

        public BlockInsertData()
        {
            ScaleFactor = 1;
            DynamicProperties = new List<AcadPropertyBag>();
            LayerProps = new CmsAcadLayerProps();
            SpecialOptions = new InsertSpecialOptions();
        }

        /// <summary>
        /// Takes the colour, layer, linetype, lineweight and plot style of a palette tool's general
        /// properties; a property they do not set keeps its value.
        /// </summary>
        public void AddGeneralProps(AcadGeneralProperties generalProperties)
        {
            if (generalProperties == null)
            {
                return;
            }

            ColorName = generalProperties.ColorName ?? ColorName;
            LayerName = generalProperties.LayerName ?? LayerName;
            LineTypeName = generalProperties.LineTypeName ?? LineTypeName;
            LineWeightName = generalProperties.LineWeightName ?? LineWeightName;
            PlotStyle = generalProperties.PlotStyle ?? PlotStyle;
        }

        /// <summary>
        /// A new list with a copy of each dynamic property, so that changing it leaves these untouched;
        /// empty when there are none.
        /// </summary>
        public List<AcadPropertyBag> CopyOfDynamicProperties()
        {
            return DynamicProperties == null
                ? new List<AcadPropertyBag>()
                : DynamicProperties.Select(bag => bag?.Copy()).ToList();
        }
    }
}
