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
    }
}
