/*
 * Groups the BasicPropInfo and CreateInfo children of a Color element. XmlSerializer fills each
 * one only when its element appears, so either can be null after reading, and a null one is
 * dropped on writing. The number sits in CreateInfo.AcCmColor.mRGB; the string sits in
 * BasicPropInfo.PropValue.unspecified.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    /// <summary>
    /// As an anonymous type it gets its XML name only from the Color element that the parent
    /// declares.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColor {

        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColorBasicPropInfo basicPropInfoField;

        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColorCreateInfo createInfoField;

        [XmlElement("BasicPropInfo")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColorBasicPropInfo BasicPropInfo {
            get {
                return basicPropInfoField;
            }
            set {
                basicPropInfoField = value;
            }
        }
        
        [XmlElement("CreateInfo")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColorCreateInfo CreateInfo {
            get {
                return createInfoField;
            }
            set {
                createInfoField = value;
            }
        }
    }
}
