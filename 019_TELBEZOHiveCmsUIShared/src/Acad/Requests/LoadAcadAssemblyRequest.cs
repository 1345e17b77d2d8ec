/*
 * Carries one AssemblyInsertData as the payload of a load-assembly request; the parameterless
 * constructor leaves it null until the property is set.
 */
using TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
    public class LoadAcadAssemblyRequest
    {
        public AssemblyInsertData AssemblyInsertInstructions { get; set; }

        public LoadAcadAssemblyRequest()
        {

        }

        public LoadAcadAssemblyRequest(AssemblyInsertData assemblyInsertData)
        {
            AssemblyInsertInstructions = assemblyInsertData;
        }
    }
}
