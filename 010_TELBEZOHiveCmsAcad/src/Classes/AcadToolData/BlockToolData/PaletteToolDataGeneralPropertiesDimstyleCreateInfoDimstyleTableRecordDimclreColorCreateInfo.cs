/*
 * Wraps the AcCmColor child of CreateInfo; XmlSerializer creates it through the implicit
 * parameterless constructor and sets AcCmColor only if the element exists.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColorCreateInfo {
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColorCreateInfoAcCmColor acCmColorField;

        /// <summary>
        /// Null when the element is absent, and omitted from output when null.
        /// </summary>
        [XmlElement("AcCmColor")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColorCreateInfoAcCmColor AcCmColor {
            get {
                return acCmColorField;
            }
            set {
                acCmColorField = value;
            }
        }
    }
}
