/*
 * Holds a text-style property value as three attributes on its PropValue element. The mapping is
 * the same as for the dimension-style value, but the two types are separate and not
 * interchangeable.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <remarks/>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class PaletteToolDataGeneralPropertiesTextstyleBasicPropInfoPropValue {

        private string unspecifiedField;

        /// <summary>
        /// An int attribute is always emitted, 0 by default, so output can never show that the
        /// value was missing; non-numeric attribute text fails on read.
        /// </summary>
        private int valueTypeField;

        /// <summary>
        /// This stays plain text; interpreting it by valueType is left to the caller.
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
