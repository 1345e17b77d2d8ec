/*
 * Maps a PropValue element whose only data is the unspecified attribute, kept as text.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColorBasicPropInfoPropValue {

        private string unspecifiedField;

        /// <summary>
        /// With no name given, the attribute name is the property name, so renaming unspecified
        /// changes the XML; an absent attribute leaves null.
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
