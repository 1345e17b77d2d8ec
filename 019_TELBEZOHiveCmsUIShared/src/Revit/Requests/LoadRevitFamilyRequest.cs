using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Requests
{
    /// <summary>
    /// Request to load a family file into the model, optionally placing an instance afterwards.
    /// </summary>
    public class LoadRevitFamilyRequest
    {
        public string FamilyName { get; set; }
        public string FamilyFilePath { get; set; }

        /// <summary>
        /// The same as <see cref="FamilyFilePath"/>.
        /// </summary>
        public string FilePath
        {
            get => FamilyFilePath;
            set => FamilyFilePath = value;
        }
        public bool ReloadFamily { get; set; }
        public bool PromptFamilyInstancePlacement { get; set; }
        public List<string> FamilyTypesToLoad { get; set; }


        /// <summary>
        /// The family type to place (null: let Revit ask).
        /// </summary>
        public IntIdName SelectedType { get; set; }

        /// <summary>
        /// Load options as JSON, passed on to Revit as they are.
        /// </summary>
        public string Options { get; set; } = "{}";

        /// <summary>
        /// A family file to load, named after the file.
        /// </summary>
        public LoadRevitFamilyRequest(string familyFilePath, bool reloadFamily, bool promptFamilyInstancePlacement, IntIdName selectedType = null)
            : this(System.IO.Path.GetFileNameWithoutExtension(familyFilePath ?? string.Empty), familyFilePath, reloadFamily, promptFamilyInstancePlacement,
                   selectedType?.Name != null ? new List<string> { selectedType.Name } : null)
        {
            SelectedType = selectedType;
        }

        public LoadRevitFamilyRequest()
        {
            FamilyTypesToLoad = new List<string>();
        }


        public LoadRevitFamilyRequest(string familyName, string familyFilePath, bool reloadFamily, 
                                      bool promptFamilyInstancePlacement, List<string> familyTypesToLoad = null)
        {
            FamilyTypesToLoad = new List<string>();

            FamilyName = familyName;
            FamilyFilePath = familyFilePath;
            ReloadFamily = reloadFamily;
            PromptFamilyInstancePlacement = promptFamilyInstancePlacement;
            // A null list is replaced with an empty one, so FamilyTypesToLoad is never null after
            // construction; the assignment above is overwritten here.
            FamilyTypesToLoad = familyTypesToLoad ?? new List<string>();
        }
    }
}
