/*
 * Nests a DimstyleTableRecord child element inside CreateInfo for the dimension style. When the
 * property is null the element is omitted, and reading a CreateInfo that lacks it leaves the
 * property null.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <remarks/>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class PaletteToolDataGeneralPropertiesDimstyleCreateInfo {

        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecord dimstyleTableRecordField;

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecord DimstyleTableRecord {
            get {
                return this.dimstyleTableRecordField;
            }
            set {
                this.dimstyleTableRecordField = value;
            }
        }
    }
}
