using TELBEZO.Hive.Cms.Shared.Acad.Methods.Cms;

namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// A choice of the AutoCAD content processor whether to ask for the scale when the block is inserted
    /// ("Yes", "No", "Use CAD Block").
    /// </summary>
    public class InsertPromptForScale
    {
        public string Description { get; set; }

        /// <summary>
        /// The value BlockInsertData.PromptForScale keeps: 1 to ask ("Yes"), 0 not to ("No"), 2 for the block's own
        /// setting (the AutoCAD add-in asks only on 1).
        /// </summary>
        public int ScaleIdx => Description.RelaxedEquals(CmsAcadConstants.AcadYes) ? 1
            : Description.RelaxedEquals(CmsAcadConstants.AcadNo) ? 0 : 2;
    }
}
