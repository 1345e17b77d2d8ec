using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
    /// <summary>
    /// Wraps subassembly insert data; the parameterless constructor leaves it null.
    /// </summary>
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
