/*
 * Links the text style wrapper to its PropValue element, following the nesting used by the other
 * general properties.
 */
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;

[System.Serializable]
[System.ComponentModel.DesignerCategory("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class PaletteToolDataGeneralPropertiesTextstyleBasicPropInfo
{
    #region Private Fields

    private PaletteToolDataGeneralPropertiesTextstyleBasicPropInfoPropValue propValueField;

    #endregion Private Fields

    #region Public Properties

    /// <summary>
    /// Maps to a PropValue child element, which is null when the input did not contain one.
    /// </summary>
    public PaletteToolDataGeneralPropertiesTextstyleBasicPropInfoPropValue PropValue
    {
        get => propValueField;
        set => propValueField = value;
    }

    #endregion Public Properties
}
