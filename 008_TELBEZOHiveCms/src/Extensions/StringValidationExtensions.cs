using System.Text.RegularExpressions;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Checks of text the user types (the command macro's name).
    /// </summary>
    public static class StringValidationExtensions
    {
        /// <summary>
        /// True when the whole text matches the pattern of allowed characters (e.g.
        /// HiveConstants.AllowablePropertyValueCharactersRegex).
        /// </summary>
        public static bool ValidateStringAgainstAllowableCharacters(this string text, string allowableCharactersRegex)
        {
            return text != null && Regex.IsMatch(text, allowableCharactersRegex);
        }
    }
}
