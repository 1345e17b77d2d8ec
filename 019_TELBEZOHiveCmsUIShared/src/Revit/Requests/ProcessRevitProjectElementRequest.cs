namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Requests
{
    /// <summary>
    /// Request to process one element of a project file, identified by its element id.
    /// </summary>
    public class ProcessRevitProjectElementRequest
    {
        public int ElementId { get; set; }
        public string ProjectFilePath { get; set; }


        /// <summary>
        /// Whether the elements inside the element (e.g. of a group) are read too.
        /// </summary>
        public bool ProcessSubelements { get; set; }

        public int? RenderViewWidth { get; set; }

        public int? RenderViewHeight { get; set; }

        public string RenderStyle { get; set; }

        /// <summary>
        /// Settings of the view the image is rendered in (null members are left out).
        /// </summary>
        public RevitViewSettings ViewSettings { get; set; }

        /// <summary>
        /// The data of the image to render: the element and its view settings (empty settings when none were set).
        /// </summary>
        public ProcessRevitProjectElementImageData ToData()
        {
            return new ProcessRevitProjectElementImageData
            {
                ElementId = ElementId,
                ProjectFilePath = ProjectFilePath,
                ViewSettings = ViewSettings ?? new RevitViewSettings(),
            };
        }

        public ProcessRevitProjectElementRequest()
        {
            
        }


        public ProcessRevitProjectElementRequest(int elementId, string projectFilePath)
        {
            ElementId = elementId;
            ProjectFilePath = projectFilePath;
        }
    }

    /// <summary>
    /// The settings of the view an element image is rendered in; null members are left as Revit has them.
    /// </summary>
    public class RevitViewSettings
    {
        public string DetailLevel { get; set; }

        public string DisplayStyle { get; set; }

        public int? Scale { get; set; }

        public string ViewDirection { get; set; }

        public bool? CropToElement { get; set; }
    }

    /// <summary>
    /// What is sent to render an element's image.
    /// </summary>
    public class ProcessRevitProjectElementImageData
    {
        public int ElementId { get; set; }

        public string ProjectFilePath { get; set; }

        public RevitViewSettings ViewSettings { get; set; }
    }
}
