using System.Globalization;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Functions
{
    /// <summary>
    /// Texts shown for design-application data.
    /// </summary>
    public static class DisplayDataFunctions
    {
        /// <summary>
        /// The name of a product version: a year is shown as is ("2019"), a release number (e.g. AutoCAD's 23) as
        /// "Version 23", zero or less as "Unknown version".
        /// </summary>
        public static string GetHiveProductVersionDisplayName(int productVersion)
        {
            if (productVersion <= 0)
                return "Unknown version";
            if (productVersion >= 1990)
                return productVersion.ToString(CultureInfo.InvariantCulture);
            return "Version " + productVersion.ToString(CultureInfo.InvariantCulture);
        }
    }
}
