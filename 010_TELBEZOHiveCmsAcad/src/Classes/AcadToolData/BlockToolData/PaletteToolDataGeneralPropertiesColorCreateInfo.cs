namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <summary>
    /// Wraps the AcCmColor element that holds the tool's colour as a number.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataGeneralPropertiesColorCreateInfo {

        /// <summary>
        /// Null when the AcCmColor element is absent.
        /// </summary>
        private PaletteToolDataGeneralPropertiesColorCreateInfoAcCmColor acCmColorField;

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesColorCreateInfoAcCmColor AcCmColor {
            get {
                return this.acCmColorField;
            }
            set {
                this.acCmColorField = value;
            }
        }
    }

    /// <summary>
    /// The tool's colour as AutoCAD stores an AcCmColor: the colour method and value packed in the
    /// mRGB attribute.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataGeneralPropertiesColorCreateInfoAcCmColor {

        /// <summary>
        /// 0 when the attribute is missing; text outside the uint range makes deserialization
        /// throw.
        /// </summary>
        private uint mRGBField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint mRGB {
            get {
                return this.mRGBField;
            }
            set {
                this.mRGBField = value;
            }
        }
    }
}
