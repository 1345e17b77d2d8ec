/*
 * Same shape as the Dimclrd and Dimclre nodes: one Color child, deserialized into its own nested
 * type.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrt {
        
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColor colorField;
        
        /// <summary>
        /// The explicit name keeps the XML element called Color whatever the property is named;
        /// absent means null.
        /// </summary>
        [XmlElement("Color")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColor Color {
            get {
                return colorField;
            }
            set {
                colorField = value;
            }
        }
    }
}
