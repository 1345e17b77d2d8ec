/*
 * Wraps the AcCmColor child of CreateInfo, so the numeric value reaches callers as
 * CreateInfo.AcCmColor.mRGB. XmlSerializer builds it through the implicit parameterless
 * constructor.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColorCreateInfo {
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColorCreateInfoAcCmColor acCmColorField;

        /// <summary>
        /// An absent AcCmColor element leaves this null, and a null value is not written back out.
        /// </summary>
        [XmlElement("AcCmColor")]
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColorCreateInfoAcCmColor AcCmColor {
            get {
                return acCmColorField;
            }
            set {
                acCmColorField = value;
            }
        }
    }
}
