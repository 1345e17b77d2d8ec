namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <summary>
    /// The Layer general property of a tool: the same BasicPropInfo/PropValue nesting as Linetype,
    /// with the layer name in the value attribute.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataGeneralPropertiesLayer {

        /// <summary>
        /// Null when the input has no BasicPropInfo element.
        /// </summary>
        private PaletteToolDataGeneralPropertiesLayerBasicPropInfo basicPropInfoField;

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesLayerBasicPropInfo BasicPropInfo {
            get {
                return this.basicPropInfoField;
            }
            set {
                this.basicPropInfoField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataGeneralPropertiesLayerBasicPropInfo {

        /// <summary>
        /// Null when the input has no PropValue element.
        /// </summary>
        private PaletteToolDataGeneralPropertiesLayerBasicPropInfoPropValue propValueField;

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesLayerBasicPropInfoPropValue PropValue {
            get {
                return this.propValueField;
            }
            set {
                this.propValueField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataGeneralPropertiesLayerBasicPropInfoPropValue {

        private string unspecifiedField;

        /// <summary>
        /// Must parse as an integer on read; a missing attribute reads as 0.
        /// </summary>
        private int valueTypeField;

        /// <summary>
        /// The layer name as text; null when the attribute is absent (the tool then uses the
        /// current layer).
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
