namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// Linetype names of an insertion besides a linetype's own name.
    /// </summary>
    public enum InsertLinetypeEnum
    {
        ByBlock
    }
}
