/*
 * Same shape as the Dimclrd node: one Color child, mapped by XmlSerializer onto a nested object
 * specific to this node.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclre {
        
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColor colorField;
        
        /// <summary>
        /// The fixed element name decouples the XML from the property name; a missing Color element
        /// gives null.
        /// </summary>
        [XmlElement("Color")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColor Color {
            get {
                return colorField;
            }
            set {
                colorField = value;
            }
        }
    }
}
