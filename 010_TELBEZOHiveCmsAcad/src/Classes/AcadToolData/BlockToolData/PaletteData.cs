/*
 * Object model that XmlSerializer maps to and from palette XML. A Palette root holds an ItemID, a
 * Properties block and a Tools array, and each PaletteTool in that array holds its own ID,
 * properties, source, tool type, stock-tool reference and data payload. The types hold no logic:
 * every property only reads or writes its backing field, so the XML layout comes entirely from the
 * serialization attributes. XmlAttribute members become attributes of the owning element, XmlText
 * members become its text, and all other members become child elements named after the property.
 * Parts missing from the XML leave fields at their defaults, which is null for references, 0 for
 * numbers and DateTime.MinValue for dates.
 */
using System;
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData
{
    /// <summary>
    /// Top of the palette tree, written as an element with ItemID, Properties and Tools children
    /// and FileRevision, Revision and option attributes. AnonymousType is set, so when a Palette is
    /// nested inside another element, that element's name comes from the holding property and not
    /// from this class name.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class Palette {
        
        private PaletteItemID itemIDField;
        
        private PaletteProperties propertiesField;
        
        /// <summary>
        /// Stays null when the XML has no Tools element at all, but becomes an empty array when the
        /// element is present with no Tool children, so readers must handle both cases.
        /// </summary>
        private PaletteTool[] toolsField;
        
        private string fileRevisionField;
        
        private string revisionField;
        
        private int optionField;
        
        public PaletteItemID ItemID {
            // Every accessor in these types is marked NoInlining, which makes the JIT keep it as a
            // separate call instead of folding the field access into the caller. Apart from that,
            // the getter and setter only pass the backing field through.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.itemIDField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.itemIDField = value;
            }
        }
        
        public PaletteProperties Properties {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.propertiesField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.propertiesField = value;
            }
        }
        
        /// <summary>
        /// Written as a Tools wrapper element with one Tool child per array entry. A two-tool array
        /// therefore gives two Tool elements in the same order, and reading rebuilds one
        /// PaletteTool per Tool child. With IsNullable false, a null entry produces no Tool element
        /// and is not marked as nil.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Tool", IsNullable=false)]
        public PaletteTool[] Tools {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.toolsField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.toolsField = value;
            }
        }
        
        /// <summary>
        /// Kept as raw attribute text. Nothing here parses or checks its format, so any string
        /// round-trips unchanged, and an absent attribute reads back as null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FileRevision {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.fileRevisionField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.fileRevisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Revision {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.revisionField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.revisionField = value;
            }
        }
        
        /// <summary>
        /// Lower-case name, so the attribute is literally named option. Because the property is an
        /// int, an absent attribute reads back as 0, and non-numeric text makes deserialization
        /// throw InvalidOperationException.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int option {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.optionField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.optionField = value;
            }
        }
    }
    
    /// <summary>
    /// Carries the palette's identifier only as the idValue attribute of the ItemID element. An
    /// ItemID element without that attribute reads back with idValue null, and a missing ItemID
    /// element leaves Palette.ItemID null.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteItemID {
        
        private string idValueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string idValue {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.idValueField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.idValueField = value;
            }
        }
    }
    
    /// <summary>
    /// Unlike the tool-level properties, ItemName here is a plain string child element, so it
    /// carries no resource or src attributes, only text.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteProperties {
        /// <summary>
        /// Each of the three fields maps to the child element of the same name as its property. An
        /// element absent from the XML leaves its field null.
        /// </summary>
        private string itemNameField;
        private PalettePropertiesImages imagesField;
        private PalettePropertiesTime timeField;
        public string ItemName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.itemNameField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.itemNameField = value;
            }
        }

        public PalettePropertiesImages Images {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.imagesField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.imagesField = value;
            }
        }
        
        public PalettePropertiesTime Time {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.timeField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.timeField = value;
            }
        }
    }
    
    /// <summary>
    /// Maps only the option attribute of the Images element. Any child elements inside Images have
    /// no matching member, so XmlSerializer skips them while reading, and they are lost on a later
    /// write.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PalettePropertiesImages {
        private int optionField;
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int option {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return optionField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.optionField = value;
            }
        }
    }
    
    /// <summary>
    /// Holds creation and modification stamps as attributes in xsd:dateTime form. An absent
    /// attribute leaves DateTime.MinValue, and text that is not a valid xsd:dateTime makes
    /// deserialization throw.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PalettePropertiesTime {
        
        private System.DateTime createdUniversalDateTimeField;
        
        private System.DateTime modifiedUniversalDateTimeField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime createdUniversalDateTime {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.createdUniversalDateTimeField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.createdUniversalDateTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime modifiedUniversalDateTime {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.modifiedUniversalDateTimeField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.modifiedUniversalDateTimeField = value;
            }
        }
    }
    
    /// <summary>
    /// One entry of Palette.Tools, written as a Tool element. Of its members, only Revision and
    /// option are attributes; the rest are child elements.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PaletteTool {
        
        private PaletteToolItemID itemIDField;
        
        private PaletteToolProperties propertiesField;
        
        /// <summary>
        /// Typed as object, so no schema is mapped to the Source element. When reading an element
        /// without an xsi:type, the serializer stores its content as untyped XML nodes, and callers
        /// must inspect these at run time.
        /// </summary>
        private object sourceField;
        
        /// <summary>
        /// Written as a ToolType child element rather than an attribute. Its text must parse as an
        /// int, and an absent element reads back as 0.
        /// </summary>
        private int toolTypeField;
        
        private PaletteToolStockToolRef stockToolRefField;
        
        /// <summary>
        /// Payload element named Data. Its structure is whatever the Data type resolved in this
        /// namespace maps, not anything defined by PaletteTool.
        /// </summary>
        private Data dataField;
        
        private string revisionField;
        
        private int optionField;
        
        public PaletteToolItemID ItemID {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.itemIDField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.itemIDField = value;
            }
        }
        
        public PaletteToolProperties Properties {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.propertiesField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.propertiesField = value;
            }
        }
        
        public object Source {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.sourceField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.sourceField = value;
            }
        }
        
        public int ToolType {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.toolTypeField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.toolTypeField = value;
            }
        }
        
        public PaletteToolStockToolRef StockToolRef {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.stockToolRefField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.stockToolRefField = value;
            }
        }
        
        public Data Data {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.dataField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.dataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Revision {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.revisionField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.revisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int option {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.optionField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.optionField = value;
            }
        }
    }
    
    /// <summary>
    /// Same single idValue attribute as PaletteItemID, but kept as a separate class used only for
    /// Tool elements.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolItemID {
        
        private string idValueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string idValue {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.idValueField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.idValueField = value;
            }
        }
    }
    
    /// <summary>
    /// Groups the tool's descriptive children. Unlike PaletteProperties, each child here has its
    /// own class, so it can carry attributes as well as text.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolProperties {
        
        private PaletteToolPropertiesItemName itemNameField;
        
        private PaletteToolPropertiesImages imagesField;
        
        private PaletteToolPropertiesOverlay overlayField;
        
        private PaletteToolPropertiesDescription descriptionField;
        
        private PaletteToolPropertiesTime timeField;
        
        public PaletteToolPropertiesItemName ItemName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.itemNameField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.itemNameField = value;
            }
        }
        
        public PaletteToolPropertiesImages Images {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.imagesField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.imagesField = value;
            }
        }
        
        public PaletteToolPropertiesOverlay Overlay {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.overlayField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.overlayField = value;
            }
        }
        
        public PaletteToolPropertiesDescription Description {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.descriptionField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.descriptionField = value;
            }
        }
        
        public PaletteToolPropertiesTime Time {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.timeField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.timeField = value;
            }
        }
    }
    
    /// <summary>
    /// Tool name element that combines optional resource and src attributes with the name itself as
    /// text content.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolPropertiesItemName {
        /// <summary>
        /// A ushort, so only 0 to 65535 is accepted. An attribute such as 70000 or -1 fails to
        /// parse and makes deserialization throw.
        /// </summary>
        private ushort resourceField;
        private bool resourceFieldSpecified;
        private string srcField;
        private string valueField;
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort resource {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.resourceField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.resourceField = value;
            }
        }
        
        /// <summary>
        /// XmlSerializer pairs this flag with resource through the name-plus-Specified convention.
        /// When the flag is false, the resource attribute is left out on write even if resource
        /// holds a value such as 101. On read, the flag is set true only when a resource attribute
        /// is present, which tells a real 0 apart from an absent attribute. XmlIgnore keeps the
        /// flag itself out of the XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool resourceSpecified {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.resourceFieldSpecified;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.resourceFieldSpecified = value;
            }
        }
        
        /// <summary>
        /// Kept as raw attribute text. Nothing here checks it or resolves it, and an absent
        /// attribute reads back as null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string src {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.srcField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.srcField = value;
            }
        }
        
        /// <summary>
        /// Maps the element's text content, so for an ItemName element holding text plus
        /// attributes, the text lands here while resource and src go to their own properties.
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
