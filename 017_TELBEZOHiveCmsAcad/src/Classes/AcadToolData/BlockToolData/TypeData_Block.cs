/*
 * Describes the XML layout of a palette document so that XmlSerializer can read and write it. A
 * Palette element holds an ItemID, a Properties block with a name, an image option and timestamps,
 * and a Tools list. Each Tool entry in that list carries its own ID, properties, type code, stock
 * tool reference and Data payload. Every class only holds fields behind get/set pairs, with no
 * logic or validation, so the object graph mirrors the XML tree one to one. Properties without an
 * XML attribute map to child elements of the same name, and those marked XmlAttribute map to
 * attributes, so renaming any public member changes the XML that is read and written.
 */
using TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
    using System.Xml.Serialization;

    /// <summary>
    /// AnonymousType=true keeps this type out of any schema as a named type, so it only describes
    /// the content of its own element. SerializableAttribute matters to runtime serialization, not
    /// to XmlSerializer. XmlSerializer needs only the public parameterless constructor and the
    /// public read/write properties.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Palette {
        
        private PaletteItemID itemIDField;
        
        private PaletteProperties propertiesField;
        
        private PaletteTool[] toolsField;
        
        private string fileRevisionField;
        
        private string revisionField;
        
        private int optionField;
        
        public PaletteItemID ItemID {
            get {
                return this.itemIDField;
            }
            set {
                this.itemIDField = value;
            }
        }
        
        public PaletteProperties Properties {
            get {
                return this.propertiesField;
            }
            set {
                this.propertiesField = value;
            }
        }
        
        /// <summary>
        /// Serialized as a Tools element that wraps one Tool element for each array entry, in array
        /// order. A null array writes no Tools element, and when the element is absent on reading
        /// the property stays null. IsNullable=false means items are never written with an xsi:nil
        /// marker.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Tool", IsNullable=false)]
        public PaletteTool[] Tools {
            get {
                return this.toolsField;
            }
            set {
                this.toolsField = value;
            }
        }
        
        /// <summary>
        /// FileRevision and Revision are kept as raw strings, and no format is checked when reading
        /// or writing.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FileRevision {
            get {
                return this.fileRevisionField;
            }
            set {
                this.fileRevisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Revision {
            get {
                return this.revisionField;
            }
            set {
                this.revisionField = value;
            }
        }
        
        /// <summary>
        /// This int has no matching Specified flag, so the attribute is always written and an unset
        /// value appears as option="0". A non-integer attribute value makes deserialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int option {
            get {
                return this.optionField;
            }
            set {
                this.optionField = value;
            }
        }
    }
    
    /// <summary>
    /// Wraps the palette identifier as an idValue attribute on the ItemID element, and the string
    /// passes through unchanged.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteItemID {
        
        private string idValueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string idValue {
            get {
                return this.idValueField;
            }
            set {
                this.idValueField = value;
            }
        }
    }
    
    /// <summary>
    /// At palette level ItemName is a plain string element, unlike the tool-level name, so it
    /// carries no resource or src attributes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteProperties {
        
        private string itemNameField;
        
        private PalettePropertiesImages imagesField;
        
        private PalettePropertiesTime timeField;
        
        public string ItemName {
            get {
                return this.itemNameField;
            }
            set {
                this.itemNameField = value;
            }
        }
        
        public PalettePropertiesImages Images {
            get {
                return this.imagesField;
            }
            set {
                this.imagesField = value;
            }
        }
        
        public PalettePropertiesTime Time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PalettePropertiesImages {
        
        private int optionField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int option {
            get {
                return this.optionField;
            }
            set {
                this.optionField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PalettePropertiesTime {
        
        private System.DateTime createdUniversalDateTimeField;
        
        private System.DateTime modifiedUniversalDateTimeField;
        
        /// <summary>
        /// Written as an xsd:dateTime attribute value. Nothing here converts the value to UTC, so
        /// the DateTime Kind supplied decides whether a UTC marker, a local offset or no zone is
        /// written. There is no Specified flag, so an unset value is DateTime.MinValue and is still
        /// written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime createdUniversalDateTime {
            get {
                return this.createdUniversalDateTimeField;
            }
            set {
                this.createdUniversalDateTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime modifiedUniversalDateTime {
            get {
                return this.modifiedUniversalDateTimeField;
            }
            set {
                this.modifiedUniversalDateTimeField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteTool {
        
        private PaletteToolItemID itemIDField;
        
        private PaletteToolProperties propertiesField;
        
        /// <summary>
        /// Source is typed as object, so no class here describes the content of the Source element,
        /// and its child nodes are not turned into typed members.
        /// </summary>
        private object sourceField;
        
        /// <summary>
        /// ToolType is a bare integer code, and no enumeration or range check is applied to it.
        /// </summary>
        private int toolTypeField;
        
        private PaletteToolStockToolRef stockToolRefField;
        
        /// <summary>
        /// Holds the tool's payload as a Data child element. Its shape is set by the Data type, not
        /// by this class.
        /// </summary>
        private Data dataField;
        
        private string revisionField;
        
        private int optionField;
        
        public PaletteToolItemID ItemID {
            get {
                return this.itemIDField;
            }
            set {
                this.itemIDField = value;
            }
        }
        
        public PaletteToolProperties Properties {
            get {
                return this.propertiesField;
            }
            set {
                this.propertiesField = value;
            }
        }
        
        public object Source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        public int ToolType {
            get {
                return this.toolTypeField;
            }
            set {
                this.toolTypeField = value;
            }
        }
        
        public PaletteToolStockToolRef StockToolRef {
            get {
                return this.stockToolRefField;
            }
            set {
                this.stockToolRefField = value;
            }
        }
        
        public Data Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Revision {
            get {
                return this.revisionField;
            }
            set {
                this.revisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int option {
            get {
                return this.optionField;
            }
            set {
                this.optionField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolItemID {
        
        private string idValueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string idValue {
            get {
                return this.idValueField;
            }
            set {
                this.idValueField = value;
            }
        }
    }
    
    /// <summary>
    /// Tool properties use a dedicated class for each entry, which lets the item name carry
    /// resource and src attributes beside its text.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolProperties {
        
        private PaletteToolPropertiesItemName itemNameField;
        
        private PaletteToolPropertiesImages imagesField;
        
        private PaletteToolPropertiesOverlay overlayField;
        
        private PaletteToolPropertiesDescription descriptionField;
        
        private PaletteToolPropertiesTime timeField;
        
        public PaletteToolPropertiesItemName ItemName {
            get {
                return this.itemNameField;
            }
            set {
                this.itemNameField = value;
            }
        }
        
        public PaletteToolPropertiesImages Images {
            get {
                return this.imagesField;
            }
            set {
                this.imagesField = value;
            }
        }
        
        public PaletteToolPropertiesOverlay Overlay {
            get {
                return this.overlayField;
            }
            set {
                this.overlayField = value;
            }
        }
        
        public PaletteToolPropertiesDescription Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public PaletteToolPropertiesTime Time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
    }
    
    /// <summary>
    /// Maps an ItemName element whose text is the name and whose optional attributes give resource
    /// and src.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolPropertiesItemName {
        
        /// <summary>
        /// resource is a ushort, so only values from 0 to 65535 round-trip. A larger or negative
        /// attribute value makes deserialization fail.
        /// </summary>
        private ushort resourceField;
        
        private bool resourceFieldSpecified;
        
        private string srcField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort resource {
            get {
                return this.resourceField;
            }
            set {
                this.resourceField = value;
            }
        }
        
        /// <summary>
        /// XmlSerializer pairs this flag with resource by its name pattern. resource is written
        /// only while the flag is true, and reading sets the flag to true when the attribute is
        /// present, which tells an absent resource apart from resource="0". Setting resource alone
        /// does not turn the flag on.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool resourceSpecified {
            get {
                return this.resourceFieldSpecified;
            }
            set {
                this.resourceFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string src {
            get {
                return this.srcField;
            }
            set {
                this.srcField = value;
            }
        }
        
        /// <summary>
        /// XmlText makes Value the element's inner text instead of a child element. A null Value
        /// writes an element that carries only its attributes.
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
