/*
 * Wraps the AcCmColor child of CreateInfo, which carries the mRGB number; the property stays null
 * when that element is missing.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColorCreateInfo {
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColorCreateInfoAcCmColor acCmColorField;

        /// <summary>
        /// A null value is left out when serializing.
        /// </summary>
        [XmlElement("AcCmColor")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrtColorCreateInfoAcCmColor AcCmColor {
            get {
                return acCmColorField;
            }
            set {
                acCmColorField = value;
            }
        }
    }
}
