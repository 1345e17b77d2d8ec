/*
 * Models a text-style reference as nested XML-serializable classes. Dimtxsty wraps Textstyle,
 * Textstyle wraps BasicPropInfo, and BasicPropInfo wraps a PropValue leaf that carries three
 * attributes. Code reaches the data through Textstyle.BasicPropInfo.PropValue and must allow for
 * null at each step when an element is missing. Nothing here is checked or converted beyond what
 * XmlSerializer does for each attribute's type.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData
{

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtxsty {
        
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtxstyTextstyle textstyleField;
        
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtxstyTextstyle Textstyle {
            get {
                return this.textstyleField;
            }
            set {
                this.textstyleField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtxstyTextstyle {
        
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtxstyTextstyleBasicPropInfo basicPropInfoField;
        
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtxstyTextstyleBasicPropInfo BasicPropInfo {
            get {
                return this.basicPropInfoField;
            }
            set {
                this.basicPropInfoField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtxstyTextstyleBasicPropInfo {
        
        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtxstyTextstyleBasicPropInfoPropValue propValueField;
        
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtxstyTextstyleBasicPropInfoPropValue PropValue {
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
    public class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtxstyTextstyleBasicPropInfoPropValue {
        
        private string unspecifiedField;
        
        /// <summary>
        /// Read as a 32-bit integer. A missing attribute leaves 0, and non-numeric text makes
        /// deserialization throw.
        /// </summary>
        private int valueTypeField;
        
        /// <summary>
        /// Kept as raw text whatever valueType holds. No code here parses it according to that
        /// number.
        /// </summary>
        private string valueField;
        
        /// <summary>
        /// All three properties map to attributes, so they sit together on the single PropValue
        /// element. Attribute order in the output carries no meaning for XML readers.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string unspecified {
            get {
                return this.unspecifiedField;
            }
            set {
                this.unspecifiedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int valueType {
            get {
                return this.valueTypeField;
            }
            set {
                this.valueTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value {
            get {
                return this.valueField;
            }
            set {
                // Inside this setter, value is the implicit setter parameter, not this property,
                // so the assignment stores the incoming text instead of calling the property
                // again.
                this.valueField = value;
            }
        }
    }
}
