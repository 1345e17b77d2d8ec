/*
 * Exposes the text style entry of a palette tool's general properties to XmlSerializer. Unlike its
 * sibling entries, it carries two child elements: the usual BasicPropInfo and a CreateInfo
 * element.
 */
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;

[System.Serializable]
[System.ComponentModel.DesignerCategory("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class PaletteToolDataGeneralPropertiesTextstyle
{
    #region Private Fields

    private PaletteToolDataGeneralPropertiesTextstyleBasicPropInfo basicPropInfoField;

    private PaletteToolDataGeneralPropertiesTextstyleCreateInfo createInfoField;

    #endregion Private Fields

    #region Public Properties

    public PaletteToolDataGeneralPropertiesTextstyleBasicPropInfo BasicPropInfo
    {
        get => basicPropInfoField;
        set => basicPropInfoField = value;
    }

    /// <summary>
    /// Maps to a CreateInfo child element next to BasicPropInfo. Each of the two may be null
    /// independently, and a null one is simply omitted from the output.
    /// </summary>
    public PaletteToolDataGeneralPropertiesTextstyleCreateInfo CreateInfo
    {
        get => createInfoField;
        set => createInfoField = value;
    }

    #endregion Public Properties
}
