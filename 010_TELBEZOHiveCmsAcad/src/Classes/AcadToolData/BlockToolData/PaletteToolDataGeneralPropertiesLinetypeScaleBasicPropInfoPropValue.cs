/*
 * Holds the linetype scale as XML attributes, with the scale value read and written as an integer
 * by XmlSerializer.
 */
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;

[System.Serializable]
[System.ComponentModel.DesignerCategory("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class PaletteToolDataGeneralPropertiesLinetypeScaleBasicPropInfoPropValue
{
    #region Private Fields

    private string unspecifiedField;

    private int valueTypeField;

    private int valueField;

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

    /// <summary>
    /// Parsed as an int. A missing attribute leaves 0, and text that is not a whole number makes
    /// deserialization throw.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public int value
    {
        get => valueField;
        set => valueField = value;
    }

    #endregion Public Properties
}
