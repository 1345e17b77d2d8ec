namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    /// <summary>
    /// Preview record for one library element; ImageBytes holds the preview image.
    /// </summary>
    public class AcadElementData
    {
        public int ElementId { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public byte[] ImageBytes { get; set; }
        public string Path { get; set; }
        public bool ShouldOverride { get; set; }
        public AcadElementData() { }
        /// <summary>
        /// Path and ShouldOverride are not set here, so they keep their defaults of null and false.
        /// </summary>
        public AcadElementData(
            int elementId,
            string name,
            string category,
            byte[] imageBytes)
        {
            ElementId = elementId;
            Name = name;
            Category = category;
            ImageBytes = imageBytes;
        }

        /// <summary>
        /// The element as the drawing describes it (e.g. a block's or assembly's description).
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The ids under which the element is known once stored (its service and its own unique id).
        /// </summary>
        public string ServiceId { get; set; }

        public string UniqueId { get; set; }

        /// <summary>
        /// The drawing file that contains the element.
        /// </summary>
        public string ContentContainerUrl { get; set; }
    }
}
