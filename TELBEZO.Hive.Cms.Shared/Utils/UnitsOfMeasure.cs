using System.Text.RegularExpressions;

namespace TELBEZO.Hive.Cms.Shared.Utils
{
    public static class UnitsOfMeasure
    {
        /// <summary>
        /// A Forge type id without its version, e.g. "autodesk.unit.unit:millimeters" for
        /// "autodesk.unit.unit:millimeters-1.0.1".
        /// </summary>
        public static string GetForgeTypeIdWithoutVersionNumber(string typeId)
        {
            return typeId == null ? null : Regex.Replace(typeId, @"-\d+(\.\d+)*$", string.Empty);
        }
    }
}
