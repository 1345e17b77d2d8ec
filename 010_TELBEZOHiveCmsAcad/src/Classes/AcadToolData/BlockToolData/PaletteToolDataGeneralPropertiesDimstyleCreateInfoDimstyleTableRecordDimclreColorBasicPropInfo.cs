/*
 * Holds the PropValue child of a BasicPropInfo element. When that element is missing the property
 * is null, and nothing is emitted for it on serialization.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColorBasicPropInfo {
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColorBasicPropInfoPropValue propValueField;

        /// <summary>
        /// The element name is set explicitly, so the property may be renamed without changing the
        /// XML.
        /// </summary>
        [XmlElement("PropValue")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColorBasicPropInfoPropValue PropValue {
            get {
                return propValueField;
            }
            set {
                propValueField = value;
            }
        }
    }
}
