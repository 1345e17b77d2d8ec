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

        public LoadC3DStyleRequest(string name, string filePath, AcadCategoryEnum styleCategory, bool reload)
        {
            Name = name;
            SourceFilePath = filePath;
            StyleCategory = styleCategory;
            ReloadStyle = reload; 
        }
    }
}
