/*
 * Exposes the linetype entry of a palette tool's general properties to XmlSerializer, through a
 * BasicPropInfo element that holds the PropValue attributes.
 */
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;

[System.Serializable]
[System.ComponentModel.DesignerCategory("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class PaletteToolDataGeneralPropertiesLinetype
{
    #region Private Fields

    private PaletteToolDataGeneralPropertiesLinetypeBasicPropInfo basicPropInfoField;

    #endregion Private Fields

    #region Public Properties

    /// <summary>
    /// Maps to a BasicPropInfo child element. A null value omits the element on writing, and a
    /// missing element yields null on reading.
    /// </summary>
    public PaletteToolDataGeneralPropertiesLinetypeBasicPropInfo BasicPropInfo
    {
        get => basicPropInfoField;
        set => basicPropInfoField = value;
    }

    #endregion Public Properties
}
