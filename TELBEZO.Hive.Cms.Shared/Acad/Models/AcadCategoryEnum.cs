namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// The Civil 3D style category of a style.
    /// </summary>
    public enum AcadCategoryEnum
    {
    }
}
