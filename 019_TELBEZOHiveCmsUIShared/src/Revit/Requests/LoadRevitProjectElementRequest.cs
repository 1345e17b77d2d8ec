using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Requests
{
    /// <summary>
    /// Request to bring an element from another project file into the model, optionally placing it.
    /// </summary>
    public class LoadRevitProjectElementRequest
    {
        public int ElementId { get; set; }
        public string ElementName { get; set; }
        public string SourceProjectFilePath { get; set; }

        /// <summary>
        /// The same as <see cref="SourceProjectFilePath"/>.
        /// </summary>
        public string FilePath
        {
            get => SourceProjectFilePath;
            set => SourceProjectFilePath = value;
        }

        /// <summary>
        /// The size and style of the element's rendered views, and view settings that come on top; null when not set.
        /// </summary>
        public int? RenderViewWidth { get; set; }

        public int? RenderViewHeight { get; set; }

        public string RenderStyle { get; set; }

        public Newtonsoft.Json.Linq.JObject ViewSettings { get; set; }
        public bool ReloadElement { get; set; }
        public bool PromptInstancePlacement { get; set; }
        public List<int> ElementIdsToExclude { get; set; }
        public bool DeleteElementAfterPlacement { get; set; }


        /// <summary>
        /// Both constructors start ElementIdsToExclude as an empty list, so callers can add to it
        /// without a null check.
        /// </summary>
        /// <summary>
        /// All the elements of a project-element file (no element picked).
        /// </summary>
        public LoadRevitProjectElementRequest(string filePath, bool reloadElement, bool promptInstancePlacement)
            : this(0, System.IO.Path.GetFileNameWithoutExtension(filePath ?? string.Empty), filePath, reloadElement, promptInstancePlacement)
        {
        }

        public LoadRevitProjectElementRequest()
        {
            ElementIdsToExclude = new List<int>();
        }


        /// <summary>
        /// ElementIdsToExclude and DeleteElementAfterPlacement are not set here; set them through
        /// the properties.
        /// </summary>
        public LoadRevitProjectElementRequest(int elementId, string elementName, string sourceProjectFilePath, 
                                              bool reloadElement, bool promptInstancePlacement)
        {
            ElementIdsToExclude = new List<int>();

            ElementId = elementId;
            ElementName = elementName;
            SourceProjectFilePath = sourceProjectFilePath;
            ReloadElement = reloadElement;
            PromptInstancePlacement = promptInstancePlacement;
        }        
    }
}
