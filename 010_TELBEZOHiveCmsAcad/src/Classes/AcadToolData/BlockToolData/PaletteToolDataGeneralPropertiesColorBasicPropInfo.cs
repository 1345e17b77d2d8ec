namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <summary>
    /// Wraps the PropValue element of the tool's colour, the same layout as the colours of a
    /// dimension style table record (Dimclrd and the others).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataGeneralPropertiesColorBasicPropInfo {

        /// <summary>
        /// Null when the input has no PropValue element.
        /// </summary>
        private PaletteToolDataGeneralPropertiesColorBasicPropInfoPropValue propValueField;

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesColorBasicPropInfoPropValue PropValue {
            get {
                return this.propValueField;
            }
            set {
                this.propValueField = value;
            }
        }
    }

    /// <summary>
    /// Carries the colour's unspecified marker (such as ByLayer) as a raw string attribute; the
    /// numeric colour itself is in CreateInfo.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataGeneralPropertiesColorBasicPropInfoPropValue {

        private string unspecifiedField;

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
    }
}
