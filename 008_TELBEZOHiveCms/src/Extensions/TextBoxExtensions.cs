/*
 * Gives a text box keyboard focus and puts the caret after its last character, throwing when focus
 * can't be taken.
 */
namespace TELBEZO.Hive.Cms.Extensions
{
    using System;
    using System.Windows.Controls;

    public static class TextBoxExtensions
    {
        public static void SetFocusAndCaret(this TextBox textBox)
        {
            var focusSuccess = textBox.Focus();
            if (!focusSuccess)
            {
                throw new Exception("Unable to focus on rename text box.");
            }

            textBox.CaretIndex = textBox.Text.Length;
        }
    }
}
