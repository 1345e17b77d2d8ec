#pragma warning disable 1591

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.AssemblyToolData {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Data {
        private DataAeccDbAssembly aeccDbAssemblyField;
        
        private string unitsField;

        /// <remarks/>
        public DataAeccDbAssembly AeccDbAssembly {
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.aeccDbAssemblyField;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.aeccDbAssemblyField = value;
            }
        }
        
        /// <remarks/>
        public string Units {
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.unitsField;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.unitsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DataAeccDbAssembly {
        
        private string externalDrawingField;
        
        /// <remarks/>
        public string ExternalDrawing {
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.externalDrawingField;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.externalDrawingField = value;
            }
        }
    }
}

#pragma warning restore 1591
