namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Requests
{
    /// <summary>
    /// Request to process one element of a project file, identified by its element id.
    /// </summary>
    public class ProcessRevitProjectElementRequest
    {
        public int ElementId { get; set; }
        public string ProjectFilePath { get; set; }


        public ProcessRevitProjectElementRequest()
        {
            
        }


        public ProcessRevitProjectElementRequest(int elementId, string projectFilePath)
        {
            ElementId = elementId;
            ProjectFilePath = projectFilePath;
        }
    }
}
