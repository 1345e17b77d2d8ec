/*
 * Describes a colour as a chain of small XML-serializable classes. The outer class holds a
 * BasicPropInfo branch and a CreateInfo branch, and each branch wraps one further object. A value
 * is read by walking the chain, for example CreateInfo.AcCmColor.mRGB or
 * BasicPropInfo.PropValue.unspecified. Any link is null when its element is absent from the XML,
 * so callers must check each step. The leaf data sits in XML attributes rather than in child
 * elements.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColor {
        
        /// <summary>
        /// The two branch fields are independent, so after deserialization either, both or neither
        /// may be set.
        /// </summary>
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColorBasicPropInfo basicPropInfoField;
        
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColorCreateInfo createInfoField;
        
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColorBasicPropInfo BasicPropInfo {
            get {
                return this.basicPropInfoField;
            }
            set {
                this.basicPropInfoField = value;
            }
        }
        
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColorCreateInfo CreateInfo {
            get {
                return this.createInfoField;
            }
            set {
                this.createInfoField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColorBasicPropInfo {
        
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColorBasicPropInfoPropValue propValueField;
        
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColorBasicPropInfoPropValue PropValue {
            get {
                return this.propValueField;
            }
            set {
                this.propValueField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColorBasicPropInfoPropValue {
        
        /// <summary>
        /// Maps to an attribute named exactly unspecified. XML names are case-sensitive, so an
        /// attribute with other casing is ignored on reading and leaves this null.
        /// </summary>
        private string unspecifiedField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string unspecified {
            get {
                return this.unspecifiedField;
            }
            set {
                this.unspecifiedField = value;
            }
        }
    }
    
    /// <summary>
    /// Only wraps the AcCmColor element, so the numeric colour sits two levels below CreateInfo.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColorCreateInfo {
        
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColorCreateInfoAcCmColor acCmColorField;
        
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColorCreateInfoAcCmColor AcCmColor {
            get {
                return this.acCmColorField;
            }
            set {
                this.acCmColorField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclrColorCreateInfoAcCmColor {
        
        /// <summary>
        /// Parsed as an unsigned 32-bit decimal number, so the attribute must hold 0 to 4294967295.
        /// A negative, hexadecimal or larger value makes deserialization throw. A missing attribute
        /// leaves 0.
        /// </summary>
        private uint mRGBField;
        
        /// <summary>
        /// Because mRGB is a value type, it is always written on output, even while it still holds
        /// the default 0.
        /// </summary>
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
