/*
 * Maps a node with one Color child for XmlSerializer, following the same wrapper pattern as the
 * Dimclrd, Dimclre and Dimclrt nodes but with a Color type of its own.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclr {
        
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColor colorField;
        
        /// <summary>
        /// The element name is pinned to Color here; with no Color element in the XML this property
        /// stays null.
        /// </summary>
        [XmlElement("Color")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColor Color {
            get {
                return colorField;
            }
            set {
                colorField = value;
            }
        }
    }
}
