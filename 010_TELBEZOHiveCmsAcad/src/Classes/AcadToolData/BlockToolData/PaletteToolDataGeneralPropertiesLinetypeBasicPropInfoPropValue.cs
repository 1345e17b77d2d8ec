/*
 * Holds the linetype setting as XML attributes. Unlike the line weight value, the value itself is
 * text rather than a number.
 */
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;

[System.Serializable]
[System.ComponentModel.DesignerCategory("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class PaletteToolDataGeneralPropertiesLinetypeBasicPropInfoPropValue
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
    /// Because this is a string, XmlSerializer passes any attribute text through unparsed. An
    /// absent value attribute leaves null rather than 0.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public string value
    {
        get => valueField;
        set => valueField = value;
    }

    #endregion Public Properties
}
