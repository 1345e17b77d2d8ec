/*
 * Holds the settings of one block entry as plain get/set properties that XmlSerializer fills from
 * XML and writes back. Each public property has its own private field and no XML attribute, so it
 * maps to a child element named exactly like the property. Nothing is checked, converted or
 * computed here. BlockName and ObjectInfo hold nested objects that the serializer fills the same
 * way.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System;
namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData
{

    /// <summary>
    /// AnonymousType = true gives this XML type no schema type name of its own, so the element name
    /// comes from the parent property that holds the object.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PaletteToolDataBlock

    {

        /// <summary>
        /// Int fields start at 0, so an element missing from the input leaves 0, which a caller
        /// cannot tell apart from an explicit 0.
        /// </summary>
        private int blockTypeField;

        private int blockTypeExField;

        private PaletteToolDataBlockBlockName blockNameField;

        /// <summary>
        /// A null SourceFile or AuxiliaryScale is left out of the output, while an empty element
        /// reads back as an empty string.
        /// </summary>
        private string sourceFileField;

        private int insertAsField;

        private int xrefTypeField;

        /// <summary>
        /// Decimals are written and parsed in the invariant XML number format, so 2.5 is stored as
        /// "2.5" whatever the machine's culture is.
        /// </summary>
        private decimal scaleField;

        /// <summary>
        /// Unlike Scale, this is text, so the file's content passes through unchanged with no
        /// numeric parsing.
        /// </summary>
        private string auxiliaryScaleField;

        private decimal rotationField;

        private int promptRotationField;

        private int explodeField;

        private PaletteToolDataBlockObjectInfo objectInfoField;

        public int BlockType
        {
            get
            {
                return this.blockTypeField;
            }
            set
            {
                this.blockTypeField = value;
            }
        }

        public int BlockTypeEx
        {
            get
            {
                return this.blockTypeExField;
            }
            set
            {
                this.blockTypeExField = value;
            }
        }

        public PaletteToolDataBlockBlockName BlockName
        {
            get
            {
                return this.blockNameField;
            }
            set
            {
                this.blockNameField = value;
            }
        }

        public string SourceFile
        {
            get
            {
                return this.sourceFileField;
            }
            set
            {
                this.sourceFileField = value;
            }
        }

        public int InsertAs
        {
            get
            {
                return this.insertAsField;
            }
            set
            {
                this.insertAsField = value;
            }
        }

        public int XrefType
        {
            get
            {
                return this.xrefTypeField;
            }
            set
            {
                this.xrefTypeField = value;
            }
        }

        public decimal Scale
        {
            get
            {
                return this.scaleField;
            }
            set
            {
                this.scaleField = value;
            }
        }

        public string AuxiliaryScale
        {
            get
            {
                return this.auxiliaryScaleField;
            }
            set
            {
                this.auxiliaryScaleField = value;
            }
        }

        public decimal Rotation
        {
            get
            {
                return this.rotationField;
            }
            set
            {
                this.rotationField = value;
            }
        }

        public int PromptRotation
        {
            get
            {
                return this.promptRotationField;
            }
            set
            {
                this.promptRotationField = value;
            }
        }

        public int Explode
        {
            get
            {
                return this.explodeField;
            }
            set
            {
                this.explodeField = value;
            }
        }

        public PaletteToolDataBlockObjectInfo ObjectInfo
        {
            get
            {
                return this.objectInfoField;
            }
            set
            {
                this.objectInfoField = value;
            }
        }
    }
}
