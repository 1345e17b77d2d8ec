/*
 * Maps font details as four attributes on the FontXdata element under a text-style record. The two
 * string attributes pass through as text, and the two int attributes are parsed as integers.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public partial class PaletteToolDataGeneralPropertiesTextstyleCreateInfoTextstyleTableRecordFontXdata {

        /// <summary>
        /// Like italic, this is kept as a string rather than a bool, so its text is preserved
        /// exactly and a null value leaves the attribute out.
        /// </summary>
        private string boldField;

        private string italicField;

        /// <summary>
        /// This int and pitchAndFamily are always serialized, even when 0. A missing attribute
        /// reads as 0, so it cannot be told apart from an explicit 0.
        /// </summary>
        private int charSetField;

        private int pitchAndFamilyField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bold {
            get {
                return this.boldField;
            }
            set {
                this.boldField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string italic {
            get {
                return this.italicField;
            }
            set {
                this.italicField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int charSet {
            get {
                return this.charSetField;
            }
            set {
                this.charSetField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int pitchAndFamily {
            get {
                return this.pitchAndFamilyField;
            }
            set {
                this.pitchAndFamilyField = value;
            }
        }
    }
}
