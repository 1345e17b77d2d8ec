namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <summary>
    /// The objects a block tool keeps with it (for a dynamic block: the dictionary that names its
    /// parameter object, and that object), each under &lt;Object&gt; in &lt;Objects&gt;.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataBlockObjectInfo {

        /// <summary>
        /// Null when there is no &lt;Objects&gt; element; an empty &lt;Objects/&gt; gives an empty
        /// array.
        /// </summary>
        private PaletteToolDataBlockObjectInfoObject[] objectsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Object", IsNullable = false)]
        public PaletteToolDataBlockObjectInfoObject[] Objects {
            get {
                return this.objectsField;
            }
            set {
                this.objectsField = value;
            }
        }
    }

    /// <summary>
    /// One stored object, known by its objectId; the dictionary entries of other objects point at
    /// it by that id.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataBlockObjectInfoObject {

        private PaletteToolDataBlockObjectInfoObjectObjectData objectDataField;

        /// <summary>
        /// A missing attribute reads as 0, the value that means "no object" to the parser.
        /// </summary>
        private ulong objectIdField;

        /// <remarks/>
        public PaletteToolDataBlockObjectInfoObjectObjectData ObjectData {
            get {
                return this.objectDataField;
            }
            set {
                this.objectDataField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong objectId {
            get {
                return this.objectIdField;
            }
            set {
                this.objectIdField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataBlockObjectInfoObjectObjectData {

        private PaletteToolDataBlockObjectInfoObjectObjectDataBaseData baseDataField;

        /// <remarks/>
        public PaletteToolDataBlockObjectInfoObjectObjectDataBaseData BaseData {
            get {
                return this.baseDataField;
            }
            set {
                this.baseDataField = value;
            }
        }
    }

    /// <summary>
    /// The data every stored object has: its dictionary (entries naming other objects) and its
    /// resbuf chain.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataBlockObjectInfoObjectObjectDataBaseData {

        private PaletteToolDataBlockObjectInfoObjectObjectDataBaseDataDictionary dictionaryField;

        /// <summary>
        /// Kept in document order; the parser reads a parameter as a restype 300 resbuf followed by
        /// the resbufs of its value.
        /// </summary>
        private PaletteToolDataBlockObjectInfoObjectObjectDataBaseDataResbuf[] resbufsField;

        /// <remarks/>
        public PaletteToolDataBlockObjectInfoObjectObjectDataBaseDataDictionary Dictionary {
            get {
                return this.dictionaryField;
            }
            set {
                this.dictionaryField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Resbuf", IsNullable = false)]
        public PaletteToolDataBlockObjectInfoObjectObjectDataBaseDataResbuf[] Resbufs {
            get {
                return this.resbufsField;
            }
            set {
                this.resbufsField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataBlockObjectInfoObjectObjectDataBaseDataDictionary {

        /// <summary>
        /// Null when the dictionary has no &lt;Entries&gt; element.
        /// </summary>
        private PaletteToolDataBlockObjectInfoObjectObjectDataBaseDataDictionaryEntry[] entriesField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Entry", IsNullable = false)]
        public PaletteToolDataBlockObjectInfoObjectObjectDataBaseDataDictionaryEntry[] Entries {
            get {
                return this.entriesField;
            }
            set {
                this.entriesField = value;
            }
        }
    }

    /// <summary>
    /// A dictionary entry: its key and the objectId of the object stored under it.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataBlockObjectInfoObjectObjectDataBaseDataDictionaryEntry {

        private string keyNameField;

        private ulong objectIdField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string keyName {
            get {
                return this.keyNameField;
            }
            set {
                this.keyNameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong objectId {
            get {
                return this.objectIdField;
            }
            set {
                this.objectIdField = value;
            }
        }
    }

    /// <summary>
    /// One resbuf: its DXF group code in restype and its value in one of the Text, Long or Real
    /// elements, as the group code's type requires.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataBlockObjectInfoObjectObjectDataBaseDataResbuf {

        /// <summary>
        /// Null when the resbuf has no &lt;Text&gt; element.
        /// </summary>
        private string textField;

        private int longField;

        private bool longFieldSpecified;

        private decimal realField;

        private bool realFieldSpecified;

        private short restypeField;

        /// <remarks/>
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }

        /// <remarks/>
        public int Long {
            get {
                return this.longField;
            }
            set {
                this.longField = value;
            }
        }

        /// <summary>
        /// True only when a &lt;Long&gt; element was read; Long is written only when it is set.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LongSpecified {
            get {
                return this.longFieldSpecified;
            }
            set {
                this.longFieldSpecified = value;
            }
        }

        /// <summary>
        /// decimal, like the tool's Scale and Rotation, so the text of the value round-trips
        /// unchanged.
        /// </summary>
        public decimal Real {
            get {
                return this.realField;
            }
            set {
                this.realField = value;
            }
        }

        /// <summary>
        /// True only when a &lt;Real&gt; element was read; Real is written only when it is set.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RealSpecified {
            get {
                return this.realFieldSpecified;
            }
            set {
                this.realFieldSpecified = value;
            }
        }

        /// <summary>
        /// The DXF group code, e.g. 300 for a parameter name, 1071 for a 32-bit integer; a short,
        /// like the restype of an ObjectARX resbuf.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short restype {
            get {
                return this.restypeField;
            }
            set {
                this.restypeField = value;
            }
        }
    }
}
