/*
 * Stores the mRGB attribute as an unsigned 32-bit number.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclreColorCreateInfoAcCmColor {
        private uint mRGBField;

        /// <summary>
        /// Text that is not a valid uint makes XmlSerializer fail; an absent attribute reads as 0,
        /// and 0 is still written out.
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
