/*
 * Holds the transparency setting as XML attributes, with the value as an int. Unlike the sibling
 * value classes, the value attribute here can be left out, because XmlSerializer consults the
 * paired valueSpecified flag.
 */
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;

[System.Serializable]
[System.ComponentModel.DesignerCategory("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class PaletteToolDataGeneralPropertiesTransparencyBasicPropInfoPropValue
{
    #region Private Fields

    private string unspecifiedField;

    private int valueTypeField;

    private int valueField;

    /// <summary>
    /// Backing store for the flag that decides whether the value attribute exists in the XML; it
    /// starts as false.
    /// </summary>
    private bool valueSpecifiedField;

    #endregion Private Fields

    #region Public Properties

    [System.Xml.Serialization.XmlAttribute]
    public string unspecified
    {
        get => unspecifiedField;
        set => unspecifiedField = value;
    }

    [System.Xml.Serialization.XmlAttribute]
    public int valueType
    {
        get => valueTypeField;
        set => valueTypeField = value;
    }

    [System.Xml.Serialization.XmlAttribute]
    public int value
    {
        get => valueField;
        set => valueField = value;
    }

    /// <summary>
    /// XmlSerializer pairs this flag with value by name. When the flag is false, output contains
    /// unspecified and valueType but no value attribute. Reading an element that has a value
    /// attribute sets the flag to true. Setting value alone leaves the flag unchanged, so both must
    /// be set for the value to be written.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool valueSpecified
    {
        get => valueSpecifiedField;
        set => valueSpecifiedField = value;
    }

    #endregion Public Properties
}
