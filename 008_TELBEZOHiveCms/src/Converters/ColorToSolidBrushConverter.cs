/*
 * Wraps a bound Color in a new SolidColorBrush and, going back, takes the brush's Color.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace TELBEZO.Hive.Cms.Converters
{
    public class ColorToSolidBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws for a null or non-Color value, so the binding must supply a
            // Color.
            return new SolidColorBrush((Color)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws for any value that isn't a SolidColorBrush.
            if (((SolidColorBrush)value).Color != null)
            {
                return ((SolidColorBrush)value).Color;
            }

            return null;
        }

        #endregion
    }
}
