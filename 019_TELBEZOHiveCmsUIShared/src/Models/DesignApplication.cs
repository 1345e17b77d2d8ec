using System;
using System.IO;
using System.Linq;

namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
    /// <summary>
    /// A design application that the user can pick to work in: how it is shown, and whether HIVE CMS supports it.
    /// </summary>
    public class DesignApplication
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }

        public bool Supported { get; set; }

        public DesignApplicationData Data { get; set; }

        /// <summary>
        /// Records a module loaded in the application's process (once per path).
        /// </summary>
        public void AddModule(DesignApplicationModuleData module)
        {
            if (module == null)
                throw new ArgumentNullException(nameof(module));
            if (Data == null)
                Data = new DesignApplicationData();
            if (!Data.Modules.Any(m => string.Equals(m.Path, module.Path, StringComparison.OrdinalIgnoreCase)))
                Data.Modules.Add(module);
        }

        /// <summary>
        /// The folder Revit installs its family templates in for a version: %ProgramData%\Autodesk\RVT {version}\Family Templates.
        /// </summary>
        public static string GetFamilyTemplatesFolder(int version)
            => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk", "RVT " + version, "Family Templates");

        /// <summary>
        /// Fills Data.FamilyTemplates with the family template files (.rft) installed for the application's version, sorted;
        /// none when the folder is not there.
        /// </summary>
        public void LoadFamilyTemplates()
        {
            if (Data == null)
                return;
            var folder = GetFamilyTemplatesFolder(Data.Version);
            Data.FamilyTemplates = Directory.Exists(folder)
                ? Directory.EnumerateFiles(folder, "*.rft", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList()
                : new System.Collections.Generic.List<string>();
        }

        public override string ToString() => DisplayName;
    }
}
