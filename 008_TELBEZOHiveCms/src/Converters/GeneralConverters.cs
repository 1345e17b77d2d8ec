using TELBEZO.Hive.Cms.Services;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Markup;
using HtmlToXamlConverter;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using TELBEZO.Hive.Cms.Shared.Models;
using System.Reflection;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.Converters
{
    /// <summary>
    /// convert a value into Visibility
    /// </summary>
    /// <returns>Visibility</returns>
    public class FileExtToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <returns>Visibilty</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a Visibility. Hidden is widened to Collapsed, so the element also
            // gives up its layout space.
            return ((Visibility)value == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Convert back
        /// </summary>
        /// <returns>Visibilty</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a boxed bool; null or another type throws.
            return ((bool)value) ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    public class BlockNameColumnHeaderConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <returns>string</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as string == "Block Name" ? "Block Name / Version" : "Block Names / Versions";
        }

        /// <summary>
        /// Convert back
        /// </summary>
        /// <returns>string</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as string == "Block Name / Version" ? "Block Name" : "Block Names";
        }
    }

    /// <summary>
    /// convert int into bool
    /// </summary>
    public class IntToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <returns>bool</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a string holding an integer. Null or a non-string makes Parse throw,
            // and so does text like "1.5". Any non-zero value, including "-3", gives true.
            return (Int32.Parse(value as String) != 0) ? true : false;
        }

        /// <summary>
        /// Convert back
        /// </summary>
        /// <returns>string</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed true gives "1". Null and false give "0", which matches the text Convert
            // reads.
            return (value != null && ((bool)value == true)) ? "1" : "0";
        }
    }


    /// <summary>
    /// convert int version into string
    /// </summary>
    class IntToStringVersionConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <returns>string</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be integer text. "0" gives "New Block". Any other value keeps its
            // original text, so "3" gives "(Version 3)" and "03" gives "(Version 03)".
            return (Int32.Parse(value as String) == 0) ? "New Block" : "(Version " + value + ")";

        }

        /// <summary>
        /// Convert back
        /// </summary>
        /// <returns>the unchanged value</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The display text is not parsed back into a version number.
            return value;
        }
    }

    /// <summary>
    /// convert int into Visibility
    /// </summary>
    public class InverseIntToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Convert to Visibility
        /// </summary>
        /// <param name="value">The value to be converted</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Visibility</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-zero number shows the element and "0" collapses it. Value must be integer
            // text, as in IntToBoolConverter.
            return (Int32.Parse(value as String) != 0) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Convert back from Visibility
        /// </summary>
        /// <returns>string</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than Visible, including Hidden and Collapsed, goes back as "0".
            return (value != null && (Visibility)value == Visibility.Visible) ? "1" : "0";
        }
    }

    /// <summary>
    /// convert a varying color into False, anything else into True
    /// </summary>
    public class InverseAcadColorVariesToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <returns>bool</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Colors vary
            return (value != null && value as string == ((int)AcadColors.Varies).ToString()) ? false : true;
        }

        /// <summary>
        /// Convert back into Visibility
        /// </summary>
        /// <returns>Visibility</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and false both collapse the element, and only true makes it visible.
            return (value == null || (bool)value == false) ? Visibility.Collapsed : Visibility.Visible;
        }
    }

    /// <summary>
    /// convert a varying selection into False, anything else into True
    /// </summary>
    public class InverseAcadVariesToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <returns>bool</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The match is against the enum's numeric value written as text, for example "5" if
            // Varies were 5. A non-string value never matches and so gives true.
            return (value != null && value as string == ((int)AcadForSelection.Varies).ToString()) ? false : true;
        }

        /// <summary>
        /// Convert back into Visibility
        /// </summary>
        /// <returns>Visibility</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and false both collapse the element, and only true makes it visible.
            return (value == null || (bool)value == false) ? Visibility.Collapsed : Visibility.Visible;
        }
    }

    /// <summary>
    /// Inverse Enum Name to Bool Converter
    /// </summary>
    public class InverseEnumNameToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The description is read the same way GetDescription reads it, so the same
            // single-member rule applies. When value is null, desc is null.
            string desc = ((System.Enum)value)?.GetType().GetMember(((System.Enum)value).ToString())[0].GetCustomAttribute<DescriptionAttribute>()?.Description;

            // Returns false for a null value and for a member with no description.
            if (value == null || desc == null || ((System.Enum)value).ToString() == parameter as string)
                return false;

            return true;
        }

        /// <summary>
        /// Convert back into the enum value
        /// </summary>
        /// <returns>enum value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // False or null selects null, and true selects the converter parameter as the enum
            // member name.
            var result = value == null || (bool)value == false ? null : parameter;

            if (result == null)
                return Binding.DoNothing;

            // Enum.Parse reads the selected name as a member of the binding's target enum type.
            return Enum.Parse(targetType, (String)result);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDescription (Enum en)
        {
            // The enum value must name a single declared member. An undefined value such as 7, or
            // a combination of flags, prints as a number or as "A, B", GetMember returns an empty
            // array and index 0 throws. The result is null when the member has no
            // DescriptionAttribute.
            return (((Enum)en).GetType().GetMember(((Enum)en).ToString())[0].GetCustomAttribute<DescriptionAttribute>()?.Description);
        }
    }

    /// <summary>
    /// Inverse String to Bool Converter
    /// </summary>
    public class InverseStringToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only null and "" give false. Whitespace such as " " gives true, and so does any
            // non-string object.
            return (value == null || value as string == "") ? false : true;
        }

        /// <summary>
        /// Convert back into string
        /// </summary>
        /// <returns>string</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True returns the converter parameter as it stands, so a missing parameter writes
            // back null. False writes back "".
            return (value == null || (bool)value == false) ? "" : parameter;
        }
    }

    /// <summary>
    /// Convert a string containing HTML into a FlowDocument for display in a workspace tab
    /// </summary>
    public class HtmlToFlowDocumentConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <returns>FlowDocument</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // The HTML is turned into XAML text and parsed back. The cast needs the XAML root to
            // be a FlowDocument, and value must be a string.
            var fd = (FlowDocument)XamlReader.Parse(HtmlFromXamlConverter.ConvertHtmlToXaml((string)value, true).ToString());

            // The parameter must be a boxed double, because unboxing an int or a string throws.
            // The width is reduced by 80, so 600 gives a PageWidth of 520.
            fd.PageWidth = (double)parameter - 80;

            // The generated document must contain a Paragraph tagged "last paragraph". First
            // throws InvalidOperationException when no block matches.
            var textBlock = fd.Blocks.First(x =>
            {
                Paragraph blockAsParagraph;

                blockAsParagraph = x as Paragraph;

                if (blockAsParagraph != null && blockAsParagraph.Tag as string == "last paragraph")
                    return true;

                return false;

            });

            // The tagged paragraph is dropped so it does not show in the displayed document.
            fd.Blocks.Remove(textBlock);

            return fd;
        }

        /// <summary>
        /// Convert back
        /// </summary>
        /// <returns>the unchanged value</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The FlowDocument is passed back as it is, with no conversion to HTML.
            return value;
        }
    }

    /// <summary>
    /// Convert a bool into its inverse
    /// </summary>
    public class InverseBoolToScrollbarVisibiltyConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <returns>bool</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a boxed bool. The result is a bool, not a ScrollBarVisibility, so the
            // target property must accept a bool.
            return !((bool)value);
        }

        /// <summary>
        /// Convert back
        /// </summary>
        /// <returns>the unchanged value</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the value without inverting it again.
            return value;
        }
    }
    /// <summary>
    /// Convert a null value to a false boolean, null is false
    /// </summary>
    internal class InverseNullToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <returns>bool</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-null value gives true, including an empty string or a zero.
            if (value == null)
                return false;

            return true;
        }

        /// <summary>
        /// Convert back
        /// </summary>
        /// <returns>the unchanged value</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Convert a List of Integers into a comma separated list of strings
    /// </summary>
    public class ListToCommaSeparatedVersionsConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <returns>string</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a List<int>. An empty list gives "", and [1, 2, 3] gives "1, 2, 3".
            return string.Join(", ", ((List<Int32>)value).ConvertAll(i => i.ToString()));
        }

        /// <summary>
        /// Convert back
        /// </summary>
        /// <returns>the unchanged value</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The joined text is not parsed back, and the binding source receives the string
            // unchanged.
            return value;
        }
    }
}
