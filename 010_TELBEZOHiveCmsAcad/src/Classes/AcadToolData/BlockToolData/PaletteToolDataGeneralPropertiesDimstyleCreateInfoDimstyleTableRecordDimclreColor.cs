/*
 * Splits a Color element into BasicPropInfo and CreateInfo, each filled only when its element is
 * present. A null property is skipped on output, so a partly filled object serializes to a shorter
 * element. The numeric color lives under CreateInfo.AcCmColor.mRGB, and the string under
 * BasicPropInfo.PropValue.unspecified.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColor {

        /// <summary>
        /// Stays null when the XML has no BasicPropInfo element.
        /// </summary>
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColorBasicPropInfo basicPropInfoField;

        /// <summary>
        /// Stays null when the XML has no CreateInfo element; callers must check before reading
        /// AcCmColor.
        /// </summary>
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColorCreateInfo createInfoField;

        [XmlElement("BasicPropInfo")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColorBasicPropInfo BasicPropInfo {
            get {
                return basicPropInfoField;
            }
            set {
                basicPropInfoField = value;
            }
        }
        
        [XmlElement("CreateInfo")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColorCreateInfo CreateInfo {
            get {
                return createInfoField;
            }
            set {
                createInfoField = value;
            }
        }
    }
}
