/*
 * Holds a single dimension-style property value as three attributes on the PropValue element. The
 * attributes take the lower-case property names as written: unspecified, valueType and value.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <remarks/>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class PaletteToolDataGeneralPropertiesDimstyleBasicPropInfoPropValue {

        private string unspecifiedField;

        /// <summary>
        /// Because this is an int, it is always written, as 0 when never set; an absent attribute
        /// reads back as 0, and attribute text that is not an integer makes deserialization throw.
        /// </summary>
        private int valueTypeField;

        /// <summary>
        /// This is kept as raw text; no code here converts or checks it against valueType.
        /// </summary>
        private string valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string unspecified {
            get {
                return this.unspecifiedField;
            }
            set {
                this.unspecifiedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int valueType {
            get {
                return this.valueTypeField;
            }
            set {
                this.valueTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
