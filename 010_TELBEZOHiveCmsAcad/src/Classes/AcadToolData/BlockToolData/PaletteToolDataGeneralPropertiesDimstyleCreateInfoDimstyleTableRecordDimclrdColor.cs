/*
 * Holds the two children of a Color element, BasicPropInfo and CreateInfo, as separate objects
 * that XmlSerializer fills independently. Either child may be absent from the XML and then stays
 * null, and a null one is left out when the object is serialized again. The mRGB number is reached
 * through CreateInfo.AcCmColor, while BasicPropInfo leads to the unspecified string.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    /// <summary>
    /// AnonymousType keeps this class from becoming a named type in a generated schema; its element
    /// name comes from the parent's XmlElement attribute.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColor {

        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColorBasicPropInfo basicPropInfoField;

        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColorCreateInfo createInfoField;

        [XmlElement("BasicPropInfo")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColorBasicPropInfo BasicPropInfo {
            get {
                return basicPropInfoField;
            }
            set {
                basicPropInfoField = value;
            }
        }
        
        [XmlElement("CreateInfo")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColorCreateInfo CreateInfo {
            get {
                return createInfoField;
            }
            set {
                createInfoField = value;
            }
        }
    }
}
