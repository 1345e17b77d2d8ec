/*
 * Models a table-style property as three nested XML-serializable classes, from Tablestyle to
 * BasicPropInfo to PropValue. The data is held in two attributes of the innermost element. Callers
 * walk BasicPropInfo.PropValue and get null at any level whose element is absent.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataGeneralPropertiesTablestyle {
        
        private PaletteToolDataGeneralPropertiesTablestyleBasicPropInfo basicPropInfoField;
        
        public PaletteToolDataGeneralPropertiesTablestyleBasicPropInfo BasicPropInfo {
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
    public class PaletteToolDataGeneralPropertiesTablestyleBasicPropInfo {
        
        private PaletteToolDataGeneralPropertiesTablestyleBasicPropInfoPropValue propValueField;
        
        public PaletteToolDataGeneralPropertiesTablestyleBasicPropInfoPropValue PropValue {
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
    public class PaletteToolDataGeneralPropertiesTablestyleBasicPropInfoPropValue {
        
        /// <summary>
        /// Unlike the text-style PropValue, this leaf has no value attribute. Any such attribute in
        /// the input is skipped on reading and is missing when the object is written back.
        /// </summary>
        private string unspecifiedField;
        
        private int valueTypeField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string unspecified {
            get {
                return this.unspecifiedField;
            }
            set {
                this.unspecifiedField = value;
            }
        }
        
        /// <summary>
        /// Always written because int is a value type. An absent attribute reads as 0, and
        /// non-numeric text makes deserialization throw.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int valueType {
            get {
                return this.valueTypeField;
            }
            set {
                this.valueTypeField = value;
            }
        }
    }
}
