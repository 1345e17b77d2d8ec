/*
 * Maps the PropValue child of BasicPropInfo. A missing PropValue element yields null here, which
 * readers of the unspecified attribute must guard against.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColorBasicPropInfo {
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColorBasicPropInfoPropValue propValueField;

        /// <summary>
        /// Element name fixed in the attribute, independent of the property name.
        /// </summary>
        [XmlElement("PropValue")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColorBasicPropInfoPropValue PropValue {
            get {
                return propValueField;
            }
            set {
                propValueField = value;
            }
        }
    }
}
