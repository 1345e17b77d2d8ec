// Stand-in for AutoCAD's internal helpers (AcMgd.dll), written for this project.
namespace Autodesk.AutoCAD.Internal
{
    /// <summary>
    /// AutoCAD's internal utilities: the add-ins import them (using static) and call none.
    /// </summary>
    public static class Utils
    {
    }
}
