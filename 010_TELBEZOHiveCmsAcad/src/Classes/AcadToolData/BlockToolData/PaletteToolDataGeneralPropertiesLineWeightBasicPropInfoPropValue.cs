/*
 * Carries the line weight setting as three XML attributes handled by XmlSerializer, named exactly
 * after the properties. The weight itself is kept as an integer.
 */
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;

[System.Serializable]
[System.ComponentModel.DesignerCategory("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class PaletteToolDataGeneralPropertiesLineWeightBasicPropInfoPropValue
{
    #region Private Fields

    /// <summary>
    /// Stores the text of the unspecified attribute as it was read; no code here parses or checks
    /// it.
    /// </summary>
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
    /// XmlSerializer parses this attribute as an int. If the attribute is absent the field stays 0,
    /// and text that is not a whole number makes deserialization throw.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public int value
    {
        get => valueField;
        set => valueField = value;
    }

    #endregion Public Properties
}
