/*
 * Object model that XmlSerializer maps to and from a subassembly Data document. The Data root
 * holds an AeccDbSubassembly element and a Units element, and AeccDbSubassembly in turn holds a
 * geometry mode string, a DotNetClass element and a free-form Params element. Accessors only pass
 * their backing fields through, so the XML layout comes entirely from the serialization attributes
 * on the types and members.
 */
using System;
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.SubAssemblyToolData
{
    /// <summary>
    /// Document root. With Namespace set to empty, the root element is Data in no XML namespace,
    /// and IsNullable false means a null root is not written as an xsi:nil element.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Data {
        private DataAeccDbSubassembly aeccDbSubassemblyField;
        private string unitsField;
        public DataAeccDbSubassembly AeccDbSubassembly {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.aeccDbSubassemblyField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.aeccDbSubassemblyField = value;
            }
        }
        /// <summary>
        /// Plain string child element with no list of allowed values, so any text is kept as-is,
        /// and an absent element leaves null.
        /// </summary>
        public string Units {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.unitsField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.unitsField = value;
            }
        }
    }
    
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DataAeccDbSubassembly {
        
        /// <summary>
        /// Stored as unparsed element text, so its value is not validated at this level.
        /// </summary>
        private string geometryGenerateModeField;
        
        private DataAeccDbSubassemblyDotNetClass dotNetClassField;
        
        /// <summary>
        /// Typed as object, so the Params element has no fixed shape. When read without an
        /// xsi:type, its content comes back as untyped XML nodes that callers must walk themselves.
        /// </summary>
        private object paramsField;
        
        public string GeometryGenerateMode {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.geometryGenerateModeField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.geometryGenerateModeField = value;
            }
        }
        
        public DataAeccDbSubassemblyDotNetClass DotNetClass {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.dotNetClassField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.dotNetClassField = value;
            }
        }
        
        public object Params {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.paramsField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.paramsField = value;
            }
        }
    }
    
    /// <summary>
    /// Holds an Assembly attribute, with the element's text carried in Value.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DataAeccDbSubassemblyDotNetClass {
        
        private string assemblyField;
        
        private string valueField;
    
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create this type while
        /// reading. This one sets nothing, so both fields start null until the XML fills them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataAeccDbSubassemblyDotNetClass() {
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Assembly {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.assemblyField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.assemblyField = value;
            }
        }
        
        /// <summary>
        /// Receives the DotNetClass element's text content, while the Assembly attribute is stored
        /// separately in Assembly.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.valueField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.valueField = value;
            }
        }
    }
}
