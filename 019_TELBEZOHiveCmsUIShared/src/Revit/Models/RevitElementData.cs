using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Models
{
    /// <summary>
    ///     Represents an instance of an element placed in a Revit project or family document.
    /// </summary>
    public class RevitElementData
    {
        /// <summary>
        ///     id of the Revit Element
        /// </summary>
        public int ElementId { get; set; }

        /// <summary>
        ///     name of the Revit Element
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Thumbnail in bytes
        /// </summary>
        public byte[] ImageBytes { get; set; }

        /// <summary>
        ///     The RevitCategory object of this data, there are limited category models defined in the RevitCategory class
        /// </summary>
        public RevitCategory Category { get; set; }

        /// <summary>
        /// Revit's UniqueId of the element, as a Guid (Guid.Empty when unknown).
        /// </summary>
        public System.Guid UniqueId { get; set; }

        /// <summary>
        /// The kind of annotation view the element is (None for model elements).
        /// </summary>
        public AnnotationType AnnotationType { get; set; }

        /// <summary>
        ///     Default Constructor for RevitElementData
        /// </summary>
        public RevitElementData() { }

        /// <summary>
        ///     Constructor for RevitElementData
        /// </summary>
        /// <param name="elementId">id of the Revit element</param>
        /// <param name="name">name of the Revit element</param>
        public RevitElementData(int elementId, string name) : this(elementId, name, null, null)
        {
            // The chained constructor has already assigned these two values and passed null for
            // category and image. An instance built this way therefore always has a null Category
            // and null ImageBytes.
            ElementId = elementId;
            Name      = name;
        }

        /// <summary>
        ///     Constructor for RevitElementData
        /// </summary>
        /// <param name="elementId">id of the Revit element</param>
        /// <param name="name">name of the Revit element</param>
        /// <param name="category">Category of the element</param>
        /// <param name="imageBytes">thumbnail of the element</param>
        public RevitElementData(int elementId, string name, RevitCategory category, byte[] imageBytes)
        {
            // The image array is stored by reference, not copied, so later changes by the caller
            // show through this object.
            ElementId  = elementId;
            Name       = name;
            Category   = category;
            ImageBytes = imageBytes;
        }

        /// <summary>
        ///     The file the element is read from, and, for a viewport, the id of the view it shows.
        /// </summary>
        public RevitElementFileData FileData { get; set; }

        /// <summary>
        ///     The name of the sheet view chosen to load for this viewport (null until one is chosen).
        /// </summary>
        public string RevitLoadSheetView { get; set; }

        /// <summary>
        ///     The viewport of a sheet that this element is, with the view it is to show.
        /// </summary>
        public RevitSheetViewport RevitSheetViewport { get; set; } = new RevitSheetViewport();

        /// <summary>
        ///     What kind of project element this is (a sheet, …).
        /// </summary>
        public RevitElementType RevitElementType { get; set; }
    }
}
