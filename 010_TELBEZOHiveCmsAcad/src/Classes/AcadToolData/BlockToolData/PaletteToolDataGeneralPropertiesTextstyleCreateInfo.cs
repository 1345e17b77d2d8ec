/*
 * Nests a TextstyleTableRecord child element inside the text style's CreateInfo element. A null
 * record is not written, and a missing element deserializes to null.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public partial class PaletteToolDataGeneralPropertiesTextstyleCreateInfo {

        private PaletteToolDataGeneralPropertiesTextstyleCreateInfoTextstyleTableRecord textstyleTableRecordField;

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesTextstyleCreateInfoTextstyleTableRecord TextstyleTableRecord {
            get {
                return this.textstyleTableRecordField;
            }
            set {
                this.textstyleTableRecordField = value;
            }
        }
    }
}
