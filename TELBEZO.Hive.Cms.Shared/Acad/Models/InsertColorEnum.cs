namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// Colour names of an insertion besides colour numbers and RGB values. Cur, ByBlock and ByLayer are
    /// the choices of the insert settings (compared case-insensitively); BYBLOCK, BYLAYER and FOREGROUND
    /// are the names that palette tool colour values are converted to.
    /// </summary>
    public enum InsertColorEnum
    {
        Cur,
        ByBlock,
        ByLayer,
        BYBLOCK,
        BYLAYER,
        FOREGROUND
    }
}
