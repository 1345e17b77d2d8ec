/*
 * Two extension methods that each read an ElementId's IntegerValue and return it as an int; both
 * are marked NoInlining and return the same value.
 */
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    public static class ElementIdExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ConvertedValue(this ElementId elementId)
        {
            return elementId.IntegerValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ConvertedValueAsInt(this ElementId elementId)
        {
            return elementId.IntegerValue;
        }
    }
}
