/*
 * Maps a text-style table record, mixing child elements with attributes on one element.
 * SymbolTableNameRecord, FixedTextHeight, Obliquing, PriorTextHeight and FontXdata become child
 * elements, and the properties marked as XML attributes become attributes of the record element
 * itself. Numeric members use decimal, so values keep their written decimal digits. For example,
 * 2.5 reads and writes as the text 2.5 on any machine culture, because the serializer uses
 * invariant formatting.
 */
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public partial class PaletteToolDataGeneralPropertiesTextstyleCreateInfoTextstyleTableRecord {

        /// <summary>
        /// This is the only string member here that is written as an element rather than an
        /// attribute; it is left out when null.
        /// </summary>
        private string symbolTableNameRecordField;

        /// <summary>
        /// Decimal elements are always written, even when 0, so an unset height shows up as an
        /// explicit 0 element rather than being omitted.
        /// </summary>
        private decimal fixedTextHeightField;

        /// <summary>
        /// Element text must use a period as the decimal separator; a comma-formatted value such as
        /// 0,2 fails to parse.
        /// </summary>
        private decimal obliquingField;

        private decimal priorTextHeightField;

        /// <summary>
        /// A null FontXdata drops the whole child element, with its bold, italic, charSet and
        /// pitchAndFamily attributes.
        /// </summary>
        private PaletteToolDataGeneralPropertiesTextstyleCreateInfoTextstyleTableRecordFontXdata fontXdataField;

        /// <summary>
        /// This flag and the isMirroredinX, isMirroredinY and isVertical flags are strings, not
        /// bools. Whatever spelling the XML uses survives a round trip unchanged, and a null value
        /// omits the attribute.
        /// </summary>
        private string isShapeFilePointerField;

        /// <summary>
        /// This is a plain attribute string; nothing here checks that it names an existing file.
        /// </summary>
        private string fontOrShapeFileField;

        private string isMirroredinXField;

        private string isMirroredinYField;

        private string isVerticalField;

        /// <summary>
        /// Unlike the other decimals, this one is an attribute, but like them it is always written,
        /// as 0 when never assigned.
        /// </summary>
        private decimal widthRatioField;

        /// <remarks/>
        public string SymbolTableNameRecord {
            get {
                return this.symbolTableNameRecordField;
            }
            set {
                this.symbolTableNameRecordField = value;
            }
        }

        /// <remarks/>
        public decimal FixedTextHeight {
            get {
                return this.fixedTextHeightField;
            }
            set {
                this.fixedTextHeightField = value;
            }
        }

        /// <remarks/>
        public decimal Obliquing {
            get {
                return this.obliquingField;
            }
            set {
                this.obliquingField = value;
            }
        }

        /// <remarks/>
        public decimal PriorTextHeight {
            get {
                return this.priorTextHeightField;
            }
            set {
                this.priorTextHeightField = value;
            }
        }

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesTextstyleCreateInfoTextstyleTableRecordFontXdata FontXdata {
            get {
                return this.fontXdataField;
            }
            set {
                this.fontXdataField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string isShapeFilePointer {
            get {
                return this.isShapeFilePointerField;
            }
            set {
                this.isShapeFilePointerField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fontOrShapeFile {
            get {
                return this.fontOrShapeFileField;
            }
            set {
                this.fontOrShapeFileField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string isMirroredinX {
            get {
                return this.isMirroredinXField;
            }
            set {
                this.isMirroredinXField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string isMirroredinY {
            get {
                return this.isMirroredinYField;
            }
            set {
                this.isMirroredinYField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string isVertical {
            get {
                return this.isVerticalField;
            }
            set {
                this.isVerticalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal widthRatio {
            get {
                return this.widthRatioField;
            }
            set {
                this.widthRatioField = value;
            }
        }
    }
}
