/*
 * Shows the content processor settings only when exactly two bound values arrive: a string equal
 * to "dat" in any letter case, and a DesignApplicationType of BricsCad or AutoCad. Any other
 * count, type or value collapses them.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TELBEZO.Hive.Cms.Converters
{
    public class AcadContentProcessorSettingsVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The type checks come before the casts and the ToLower call, and && short-circuits,
            // so a null or non-string first value never reaches ToLower.
            if (values.Length == 2 &&
                values[0] is string &&
                values[1] is UI.Shared.Models.DesignApplicationType &&
                (values[0] as string).ToLower() == "dat" &&
                ((UI.Shared.Models.DesignApplicationType)(values[1]) == UI.Shared.Models.DesignApplicationType.BricsCad ||
                 (UI.Shared.Models.DesignApplicationType)(values[1]) == UI.Shared.Models.DesignApplicationType.AutoCad))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
