using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Models;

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

        /// <summary>
        /// The properties the user set in the design menu for the style.
        /// </summary>
        public List<ContentPropertyData> DesignMenuProps { get; set; } = new List<ContentPropertyData>();

        /// <summary>
        /// The style as read from its file, to be inserted (set for the insert step).
        /// </summary>
        public C3DStyleInsertData InsertData { get; set; }

        /// <summary>
        /// The drawing the style is inserted into.
        /// </summary>
        public AcadFileData FileData { get; set; }

        /// <summary>
        /// The insert step: the style read in the first step, with the design-menu properties, into that drawing.
        /// </summary>
        public ProcessC3DStyleRequest(C3DStyleInsertData insertData, List<ContentPropertyData> designMenuProps, AcadFileData fileData)
        {
            InsertData = insertData;
            Name = insertData?.StyleName;
            SourceFilePath = insertData?.FilePath;
            if (insertData != null)
                StyleCategory = insertData.Category;
            DesignMenuProps = designMenuProps ?? new List<ContentPropertyData>();
            FileData = fileData;
        }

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
