/*
 * Maps one node that holds a single Color child for XmlSerializer, so reading the palette tool
 * data turns that child into the nested color object below.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrd {
        
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColor colorField;

        /// <summary>
        /// The element name is fixed here, so renaming the property leaves the XML unchanged; a
        /// missing Color element leaves the property null.
        /// </summary>
        [XmlElement("Color")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColor Color {
            get {
                return colorField;
            }
            set {
                colorField = value;
            }
        }
    }
}
