#pragma warning disable 1591

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PaletteToolDataBlockObjectInfoBlockReferenceObjectAcRxClassInfo {
        private string classNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string className {
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.classNameField;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.classNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectData {
        private PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectDataExtensionDictionary extensionDictionaryField;

        /// <remarks/>
        public PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectDataExtensionDictionary ExtensionDictionary {
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.extensionDictionaryField;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.extensionDictionaryField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectDataExtensionDictionary {
        private PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectDataExtensionDictionaryDictionary dictionaryField;

        /// <remarks/>
        public PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectDataExtensionDictionaryDictionary Dictionary {
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.dictionaryField;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.dictionaryField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectDataExtensionDictionaryDictionary {
        private PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectDataExtensionDictionaryDictionaryEntries entriesField;
        
        private string treatElementsAsHardField;

        /// <remarks/>
        public PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectDataExtensionDictionaryDictionaryEntries Entries {
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.entriesField;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.entriesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string treatElementsAsHard {
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.treatElementsAsHardField;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.treatElementsAsHardField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectDataExtensionDictionaryDictionaryEntries {
        private PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectDataExtensionDictionaryDictionaryEntriesEntry entryField;

        /// <remarks/>
        public PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectDataExtensionDictionaryDictionaryEntriesEntry Entry {
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.entryField;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.entryField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PaletteToolDataBlockObjectInfoBlockReferenceObjectObjectDataExtensionDictionaryDictionaryEntriesEntry {
        
        private string keyNameField;
        
        private ulong objectIdField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string keyName {
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.keyNameField;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.keyNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong objectId {
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.objectIdField;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.objectIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PaletteToolDataCommand {
        
        private string macroField;
        
        /// <remarks/>
        public string Macro {
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.macroField;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.macroField = value;
            }
        }
    }
}

#pragma warning restore 1591
