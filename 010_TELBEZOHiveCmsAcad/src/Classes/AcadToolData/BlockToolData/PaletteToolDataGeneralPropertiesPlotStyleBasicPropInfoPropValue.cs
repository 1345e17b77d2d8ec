/*
 * Holds the plot style setting as XML attributes, with the value kept as text.
 */
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;

[System.Serializable]
[System.ComponentModel.DesignerCategory("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class PaletteToolDataGeneralPropertiesPlotStyleBasicPropInfoPropValue
{
    #region Private Fields

    private string unspecifiedField;

    private int valueTypeField;

    private string valueField;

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
    /// XmlSerializer copies the attribute text as is. A missing attribute leaves null, and an empty
    /// attribute gives an empty string.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public string value
    {
        get => valueField;
        set => valueField = value;
    }

    #endregion Public Properties
}
