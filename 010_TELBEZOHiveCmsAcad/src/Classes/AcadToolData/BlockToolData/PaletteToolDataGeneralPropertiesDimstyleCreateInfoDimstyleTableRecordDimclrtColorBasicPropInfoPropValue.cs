/*
 * Maps a PropValue element that has only the unspecified attribute, kept as a string.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColorBasicPropInfoPropValue {

        private string unspecifiedField;

        /// <summary>
        /// Unnamed, so the XML attribute is called unspecified exactly as the property is; renaming
        /// changes the format, and absence leaves null.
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
