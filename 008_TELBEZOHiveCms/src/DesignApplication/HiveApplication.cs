using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// The product a design application runs, as the CMS numbers it: content files are picked by
    /// ProductVersion (the release year, e.g. 2020), and ProductVersionInt is the product's own short
    /// number (Revit: the year without its century, e.g. 18 for 2018; AutoCAD: the release, e.g. 22
    /// for 2018).
    /// </summary>
    public class HiveApplication
    {
        public HiveApplication(DesignApplicationType type, int productVersion, int productVersionInt)
        {
            Type = type;
            ProductVersion = productVersion;
            ProductVersionInt = productVersionInt;
        }

        public DesignApplicationType Type { get; }

        /// <summary>
        /// The release year, e.g. 2020.
        /// </summary>
        public int ProductVersion { get; }

        /// <summary>
        /// The product's short version number (see the class summary).
        /// </summary>
        public int ProductVersionInt { get; }

        public override string ToString()
        {
            return $"{Type} {ProductVersion} ({ProductVersionInt})";
        }
    }
}
