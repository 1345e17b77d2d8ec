/*
 * Carries the data for loading one block: its name and source file, an optional copy target, flags
 * for reloading, starting placement and building a preview, and the insert data. It only holds
 * values and checks none of them.
 */
using TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
    public class LoadAcadBlockRequest
    {
        public string BlockName { get; set; }

        public string BlockFilePath { get; set; }

        /// <summary>
        /// No constructor sets this, so callers must assign it through the property.
        /// </summary>
        public string CopyToFilePath { get; set; }

        public bool ReloadBlock { get; set; }
        public bool StartPlacement { get; set; }
        public bool CreatingPreview { get; set; }

        public BlockInsertData BlockInsertInstructions { get; set; }       

        /// <summary>
        /// Leaves every string and the insert data null and every flag false.
        /// </summary>
        public LoadAcadBlockRequest()
        {

        }
        public LoadAcadBlockRequest(string blockName, string blockFilePath, bool reloadBlock, bool startPlacement, BlockInsertData blockInsertData)
        {
            BlockName = blockName;
            BlockFilePath = blockFilePath;
            ReloadBlock = reloadBlock;
            BlockInsertInstructions = blockInsertData;
            StartPlacement = startPlacement;
        }

        /// <summary>
        /// Same as the five-argument constructor, but it also sets CreatingPreview, which that one
        /// leaves false.
        /// </summary>
        public LoadAcadBlockRequest(string blockName, string blockFilePath, bool reloadBlock, bool startPlacement, BlockInsertData blockInsertData, bool creatingPreview)
        {
            BlockName = blockName;
            BlockFilePath = blockFilePath;
            ReloadBlock = reloadBlock;
            BlockInsertInstructions = blockInsertData;
            StartPlacement = startPlacement;
            CreatingPreview = creatingPreview;
        }
    }
}
