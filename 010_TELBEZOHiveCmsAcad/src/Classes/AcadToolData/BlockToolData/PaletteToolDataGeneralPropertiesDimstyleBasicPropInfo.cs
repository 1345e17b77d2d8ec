/*
 * Wraps one PropValue child element inside the dimension-style BasicPropInfo element. A null
 * PropValue is omitted on write and stays null when the element is absent on read.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public partial class PaletteToolDataGeneralPropertiesDimstyleBasicPropInfo {

        private PaletteToolDataGeneralPropertiesDimstyleBasicPropInfoPropValue propValueField;

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesDimstyleBasicPropInfoPropValue PropValue {
            get {
                return this.propValueField;
            }
            set {
                this.propValueField = value;
            }
        }
    }
}
