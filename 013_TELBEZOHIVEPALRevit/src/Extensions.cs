using System;
using Autodesk.Revit.DB;

namespace TELBEZO.HIVE.PAL.Revit.Extensions
{
    /// <summary>
    /// The element id as a number, and dates as the logs carry them.
    /// </summary>
    internal static class ElementIdExtensions
    {
        internal static int ConvertedValue(this ElementId id) => id.IntegerValue;

        internal static int ConvertedValueAsInt(this ElementId id) => id.IntegerValue;

        /// <summary>
        /// The local time with its offset from UTC.
        /// </summary>
        internal static DateTimeOffset ToStridesVSDate(this DateTime date) => new DateTimeOffset(date);
    }
}
