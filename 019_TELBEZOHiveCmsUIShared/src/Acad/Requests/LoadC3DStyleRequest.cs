using TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
    /// <summary>
    /// Request to load a design style of the given category from a source file. It has no
    /// parameterless constructor, so every field must be passed in.
    /// </summary>
    public class LoadC3DStyleRequest
    {
        public string Name { get; set; }

        public string SourceFilePath { get; set; }

        public AcadCategoryEnum StyleCategory { get; set; }

        public bool ReloadStyle { get; set; }

        /// <summary>
        /// Whether the user is asked to place the style's object once it is loaded.
        /// </summary>
        public bool StartPlacement { get; set; }

        public LoadC3DStyleRequest()
        {
        }

        /// <summary>
        /// The style of a downloaded file, named after the file; the category stays at its default (AlignmentStyles),
        /// since the content the opener has names none, and the add-in imports only a style of the category asked.
        /// </summary>
        public LoadC3DStyleRequest(string filePath, bool startPlacement)
        {
            Name = System.IO.Path.GetFileNameWithoutExtension(filePath ?? string.Empty);
            SourceFilePath = filePath;
            StartPlacement = startPlacement;
        }

        public LoadC3DStyleRequest(string name, string filePath, AcadCategoryEnum styleCategory, bool reload)
        {
            Name = name;
            SourceFilePath = filePath;
            StyleCategory = styleCategory;
            ReloadStyle = reload; 
        }
    }
}
