/*
 * Holds the mRGB attribute as an unsigned 32-bit number.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrdColorCreateInfoAcCmColor {
        private uint mRGBField;

        /// <summary>
        /// XmlSerializer parses the text as uint: a negative or non-numeric value makes
        /// deserialization fail, a missing attribute leaves 0, and the value is written even when
        /// 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint mRGB {
            get {
                return mRGBField;
            }
            set {
                mRGBField = value;
            }
        }
    }
}
