/*
 * Exposes the line weight entry of a palette tool's general properties to XmlSerializer. It nests
 * a BasicPropInfo element, which leads down to the PropValue attributes that carry the setting.
 */
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;

[System.Serializable]
[System.ComponentModel.DesignerCategory("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class PaletteToolDataGeneralPropertiesLineWeight
{
    #region Private Fields

    private PaletteToolDataGeneralPropertiesLineWeightBasicPropInfo basicPropInfoField;

    #endregion Private Fields

    #region Public Properties

    /// <summary>
    /// Written as a child element named BasicPropInfo. When this is null the element is omitted,
    /// and an absent element reads back as null.
    /// </summary>
    public PaletteToolDataGeneralPropertiesLineWeightBasicPropInfo BasicPropInfo
    {
        get => basicPropInfoField;
        set => basicPropInfoField = value;
    }

    #endregion Public Properties
}
