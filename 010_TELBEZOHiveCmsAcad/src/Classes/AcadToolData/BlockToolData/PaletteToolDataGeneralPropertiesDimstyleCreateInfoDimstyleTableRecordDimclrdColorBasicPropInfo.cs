/*
 * Carries the PropValue child of BasicPropInfo for XmlSerializer. A missing PropValue element
 * deserializes to null, so readers must check it before reaching its unspecified attribute.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColorBasicPropInfo {
        /// <summary>
        /// Null until XmlSerializer finds a PropValue element or a caller assigns one.
        /// </summary>
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColorBasicPropInfoPropValue propValueField;

        [XmlElement("PropValue")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColorBasicPropInfoPropValue PropValue {
            get {
                return propValueField;
            }
            set {
                propValueField = value;
            }
        }
    }
}
