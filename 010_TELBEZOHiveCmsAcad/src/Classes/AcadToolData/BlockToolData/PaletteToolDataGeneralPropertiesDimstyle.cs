/*
 * Models the dimension-style branch of palette tool data for XmlSerializer as two child elements,
 * BasicPropInfo and CreateInfo. Neither property carries an XML attribute marker, so each becomes
 * an element named after its property, and the class name never appears in the XML because the
 * type is anonymous.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public partial class PaletteToolDataGeneralPropertiesDimstyle {

        private PaletteToolDataGeneralPropertiesDimstyleBasicPropInfo basicPropInfoField;

        /// <summary>
        /// XmlSerializer leaves the CreateInfo element out when this is null, and reading XML
        /// without that element leaves it null.
        /// </summary>
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfo createInfoField;

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesDimstyleBasicPropInfo BasicPropInfo {
            get {
                return this.basicPropInfoField;
            }
            set {
                this.basicPropInfoField = value;
            }
        }

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfo CreateInfo {
            get {
                return this.createInfoField;
            }
            set {
                this.createInfoField = value;
            }
        }
    }
}
