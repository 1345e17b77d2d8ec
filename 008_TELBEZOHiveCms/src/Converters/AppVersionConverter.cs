/*
 * Turns a bound value into display text, and can drop a leading part whose length equals the
 * converter parameter's length.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TELBEZO.Hive.Cms.Converters
{
    public class AppVersionConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "0";
            }

            string ParamString = parameter as string;
            // Only the parameter's length is used, not its characters. With parameter "v" and
            // value "v1.2" the result is "1.2"; with parameter "abc" and value "ab" the value is
            // too short and is returned whole.
            if (!string.IsNullOrWhiteSpace(ParamString) && value.ToString().Length >= ParamString.Length)
            {
                return value.ToString().Substring(ParamString.Length);
            }
       
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
