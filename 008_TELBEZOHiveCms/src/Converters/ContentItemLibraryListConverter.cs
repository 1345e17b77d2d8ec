/*
 * Passes the bound value through unchanged in the forward direction and gives null when converting
 * back, so it only acts as a one-way pass-through in a binding.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace TELBEZO.Hive.Cms.Converters
{
    public class ContentItemLibraryListConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
