/*
 * Describes the XML of a subassembly Data document for XmlSerializer. The Data root holds a Units
 * string and an AeccDbSubassembly element. That element names a geometry mode, a .NET class with
 * its assembly, and an untyped Params block.
 */
using TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.SubAssemblyToolData;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.SubAssemblyToolData {
    using System.Xml.Serialization;


    /// <summary>
    /// XmlRoot with an empty namespace lets Data serve as the document element, read and written as
    /// &lt;Data&gt; with no namespace.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Data {
        
        private DataAeccDbSubassembly aeccDbSubassemblyField;
        
        private string unitsField;
        
        public DataAeccDbSubassembly AeccDbSubassembly {
            get {
                return this.aeccDbSubassemblyField;
            }
            set {
                this.aeccDbSubassemblyField = value;
            }
        }
        
        public string Units {
            get {
                return this.unitsField;
            }
            set {
                this.unitsField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DataAeccDbSubassembly {
        
        /// <summary>
        /// GeometryGenerateMode and Units are kept as plain strings, with no enumeration or check
        /// applied.
        /// </summary>
        private string geometryGenerateModeField;
        
        private DataAeccDbSubassemblyDotNetClass dotNetClassField;
        
        /// <summary>
        /// Params is typed object, so no class here describes its child elements, and whatever it
        /// holds is read and written without a fixed shape.
        /// </summary>
        private object paramsField;
        
        public string GeometryGenerateMode {
            get {
                return this.geometryGenerateModeField;
            }
            set {
                this.geometryGenerateModeField = value;
            }
        }
        
        public DataAeccDbSubassemblyDotNetClass DotNetClass {
            get {
                return this.dotNetClassField;
            }
            set {
                this.dotNetClassField = value;
            }
        }
        
        public object Params {
            get {
                return this.paramsField;
            }
            set {
                this.paramsField = value;
            }
        }
    }
    
    /// <summary>
    /// Maps the DotNetClass element. Its Assembly attribute and its text are two separate values,
    /// both held as unchecked strings.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DataAeccDbSubassemblyDotNetClass {
        
        private string assemblyField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Assembly {
            get {
                return this.assemblyField;
            }
            set {
                this.assemblyField = value;
            }
        }
        
        /// <summary>
        /// The element text goes into Value. A null Value writes an element that has only the
        /// Assembly attribute.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
