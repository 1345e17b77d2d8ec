using TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
   /// <summary>
   /// Carries the same name, file and category as LoadC3DStyleRequest but has no reload flag, and
   /// it can be created empty.
   /// </summary>
   public class ProcessC3DStyleRequest
    {
        public string Name { get; set; }

        public string SourceFilePath { get; set; }

        public AcadCategoryEnum StyleCategory { get; set; }

        public ProcessC3DStyleRequest()
        {

        }

        public ProcessC3DStyleRequest(string name, string sourceFilePath,
           AcadCategoryEnum styleCategory )
        {
            Name = name;
            SourceFilePath = sourceFilePath;

            StyleCategory = styleCategory;
        }
    }
}
