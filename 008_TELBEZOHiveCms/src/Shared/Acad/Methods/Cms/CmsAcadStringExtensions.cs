using System;
using System.Globalization;
using System.Linq;

namespace TELBEZO.Hive.Cms.Shared.Acad.Methods.Cms
{
    /// <summary>
    /// Text comparisons and conversions of the AutoCAD content processor, on names and numbers typed or read from a
    /// drawing.
    /// </summary>
    public static class CmsAcadStringExtensions
    {
        /// <summary>
        /// Equal apart from case and surrounding white space; two nulls are equal, null and text are not.
        /// </summary>
        public static bool RelaxedEquals(this string value, string other)
        {
            if (value == null || other == null)
                return value == other;
            return string.Equals(value.Trim(), other.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The digits of the text (after a leading minus) as a whole number, so that a lineweight label reads back as
        /// its hundredths of a millimetre ("0.25mm", ".25" and "25" give 25); 0 when the text has no digits or too many.
        /// </summary>
        public static int ToSafeInt(this string value)
        {
            var text = value?.Trim() ?? string.Empty;
            var digits = new string(text.Where(char.IsDigit).ToArray());
            if (!int.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out var i))
                return 0;
            return text.StartsWith("-", StringComparison.Ordinal) ? -i : i;
        }

        /// <summary>
        /// The number the text holds (invariant culture), 0 when it holds none.
        /// </summary>
        public static double ToSafeDouble(this string value)
        {
            return double.TryParse(value?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
        }
    }
}
