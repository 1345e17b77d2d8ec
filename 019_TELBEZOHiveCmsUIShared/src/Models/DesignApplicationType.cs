/*
 * Numbers each design application; AutoCad shares AutoCAD's value 100, so the two names compare
 * equal.
 */
namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
    public enum DesignApplicationType
    {
        Revit = 1,
        Studio = 2,
        StudioView = 3,
        SolidACAD = 4,
        SolidACT = 5,
        StudioCSV = 6,
        AutoCAD = 100,
        AutoCad = AutoCAD,
        BricsCad = 101,
        Other = 1000
    }
}
