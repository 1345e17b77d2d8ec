/*
 * Builds a tooltip as a FlowDocument XAML string: the bound value as a bold run, then a fixed text
 * from Properties.Texts as a plain run, both inside one paragraph. Converting back is not
 * supported and gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TELBEZO.Hive.Cms.Converters
{
    public class AcadBlockInsertTooltipConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string valueToReturn = string.Empty;
            valueToReturn += "<FlowDocument><Paragraph>";
            // A value that isn't a string becomes null through 'as', and string.Format renders
            // null as empty, so the result is an empty bold run.
            valueToReturn += FormatForFlowDoc(value as string);
            valueToReturn += FormatForFlowDoc1(Properties.Texts.HIVE_CMS_DESIGN_APPLICATION_AUTOCAD_COULD_NOT_FIND_BYLAYER_ALIAS);
            valueToReturn += "</Paragraph></FlowDocument>";

            // The escaped backslashes make this match the literal four characters backslash, n,
            // backslash, r, not real line breaks. Each such sequence closes the current paragraph
            // and opens a new one.
            return valueToReturn.Replace("\\n\\r", "</Paragraph><Paragraph>");
        }

        private string FormatForFlowDoc(string value)
        {
            return string.Format("<Run FontWeight=\"Bold\">{0}</Run>", value);
        }

        private string FormatForFlowDoc1(string value)
        {
            return string.Format("<Run>{0}</Run>", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
