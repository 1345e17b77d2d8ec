/*
 * Maps a PropValue element carrying one string attribute, unspecified.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColorBasicPropInfoPropValue {

        private string unspecifiedField;

        /// <summary>
        /// The attribute takes the property's own name, so renaming it breaks reading existing XML;
        /// a missing attribute leaves null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string unspecified {
            get {
                return unspecifiedField;
            }
            set {
                unspecifiedField = value;
            }
        }
    }
}
