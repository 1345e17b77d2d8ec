namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// Lineweight names of an insertion besides a lineweight's own name.
    /// </summary>
    public enum InsertLineWeightEnum
    {
        ByLayer
    }
}
