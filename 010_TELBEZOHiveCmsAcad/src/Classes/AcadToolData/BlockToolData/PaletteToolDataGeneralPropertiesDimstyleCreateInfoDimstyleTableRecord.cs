namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {

    /// <summary>
    /// The dimension style table record that a tool carries to recreate its dimension style: the
    /// dimension line, extension line, text and text fill colours and the text style. Each child
    /// is null when its element is absent, and other elements of the record are skipped on read.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecord {

        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrd dimclrdField;

        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclre dimclreField;

        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrt dimclrtField;

        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclr dimtfillclrField;

        private PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtxsty dimtxstyField;

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrd Dimclrd {
            get {
                return this.dimclrdField;
            }
            set {
                this.dimclrdField = value;
            }
        }

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclre Dimclre {
            get {
                return this.dimclreField;
            }
            set {
                this.dimclreField = value;
            }
        }

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimclrt Dimclrt {
            get {
                return this.dimclrtField;
            }
            set {
                this.dimclrtField = value;
            }
        }

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtfillclr Dimtfillclr {
            get {
                return this.dimtfillclrField;
            }
            set {
                this.dimtfillclrField = value;
            }
        }

        /// <remarks/>
        public PaletteToolDataGeneralPropertiesDimstyleCreateInfoDimstyleTableRecordDimtxsty Dimtxsty {
            get {
                return this.dimtxstyField;
            }
            set {
                this.dimtxstyField = value;
            }
        }
    }
}
