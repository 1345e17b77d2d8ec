using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TELBEZO.Hive.Cms.UI.Shared.Api
{
    /// <summary>
    /// The HIVE add-in bundle as Autodesk's plug-in loader sees it: %ProgramData%\Autodesk\ApplicationPlugins\*.bundle with
    /// its PackageContents.xml.
    /// </summary>
    public static class AdskApplicationPlugin
    {
        /// <summary>
        /// The folder Autodesk products load bundles from for all users.
        /// </summary>
        public static string ApplicationPluginsFolder { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk", "ApplicationPlugins");

        /// <summary>
        /// Bundles whose folder name contains this are the HIVE add-in's.
        /// </summary>
        public const string BundleNamePart = "HIVE";

        /// <summary>
        /// What the installed HIVE bundle says it runs on, or null when no such bundle (or no readable PackageContents.xml) is installed.
        /// </summary>
        public static SoftwareCompatibilityResult GetSoftwareCompatibilityResult()
        {
            try
            {
                if (!Directory.Exists(ApplicationPluginsFolder))
                    return null;

                foreach (var bundle in Directory.EnumerateDirectories(ApplicationPluginsFolder, "*.bundle")
                             .Where(d => Path.GetFileName(d).IndexOf(BundleNamePart, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    var packageContents = Path.Combine(bundle, "PackageContents.xml");
                    if (File.Exists(packageContents))
                        return Read(bundle, XDocument.Load(packageContents));
                }
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is System.Xml.XmlException)
            {
            }

            return null;
        }

        /// <summary>
        /// The bundle's name and version (ApplicationPackage) and the products/releases of its components (RuntimeRequirements).
        /// </summary>
        public static SoftwareCompatibilityResult Read(string bundleFolder, XDocument packageContents)
        {
            var package = packageContents.Root;
            var result = new SoftwareCompatibilityResult
            {
                BundleFolder = bundleFolder,
                Name = (string)package?.Attribute("Name"),
                AppVersion = (string)package?.Attribute("AppVersion"),
            };

            foreach (var requirement in packageContents.Descendants().Where(e => e.Name.LocalName == "RuntimeRequirements"))
            {
                result.Requirements.Add(new RuntimeRequirement
                {
                    Platform = (string)requirement.Attribute("Platform"),
                    SeriesMin = (string)requirement.Attribute("SeriesMin"),
                    SeriesMax = (string)requirement.Attribute("SeriesMax"),
                });
            }

            return result;
        }
    }

    public class SoftwareCompatibilityResult
    {
        public string BundleFolder { get; set; }

        public string Name { get; set; }

        public string AppVersion { get; set; }

        public List<RuntimeRequirement> Requirements { get; } = new List<RuntimeRequirement>();
    }

    /// <summary>
    /// A product (e.g. "Revit", "AutoCAD|Civil3D") and the release range (e.g. "R2019".."R2024") a component runs on.
    /// </summary>
    public class RuntimeRequirement
    {
        public string Platform { get; set; }

        public string SeriesMin { get; set; }

        public string SeriesMax { get; set; }
    }
}
