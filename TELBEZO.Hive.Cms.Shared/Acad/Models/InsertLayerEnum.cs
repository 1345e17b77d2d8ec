namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// Layer names of an insertion besides a layer's own name: Cur is the drawing's current layer.
    /// </summary>
    public enum InsertLayerEnum
    {
        Cur,
        ByLayer
    }
}
