namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// The auxiliary scale of a palette block tool, by its name in the tool data (e.g. "NONE"): the
    /// factor the insert scale is multiplied by besides the units conversion. The numbers are those of
    /// BlockInsertData.AuxilliaryScale.
    /// </summary>
    public enum InsertAuxScale
    {
        NONE = 0,
        DIMSCALE = 1,
        PLOTSCALE = 2
    }
}
