namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
    /// <summary>
    /// Values are sparse and explicit; stored numbers must stay fixed.
    /// </summary>
    public enum DesignApplicationType
    {
        Revit = 1,
        AutoCAD = 100,
        Other = 1000
    }
}
