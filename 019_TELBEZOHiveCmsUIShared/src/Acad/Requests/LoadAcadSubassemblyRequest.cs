/*
 * Two request types for subassembly loading: the base carries a SubassemblyInsertData, and the
 * subclass adds only a file path.
 */
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
    public class LoadAcadSubassemblyRequest
    {
        public SubassemblyInsertData SubassemblyInsertInstructions { get; set; }       

        public LoadAcadSubassemblyRequest()
        {

        }
        public LoadAcadSubassemblyRequest(SubassemblyInsertData subassemblyInsertData)
        {
            SubassemblyInsertInstructions = subassemblyInsertData;
        }
    }
}

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
    /// <summary>
    /// Loads the subassemblies of a downloaded .NET assembly (Civil 3D) by its path.
    /// </summary>
    public class LoadAcadSubAssemblyRequest : LoadAcadSubassemblyRequest
    {
        public LoadAcadSubAssemblyRequest()
        {
        }

        /// <summary>
        /// The base parameterless constructor runs implicitly, so SubassemblyInsertInstructions
        /// stays null and only FilePath is set.
        /// </summary>
        public LoadAcadSubAssemblyRequest(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; set; }
    }
}
