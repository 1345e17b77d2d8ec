using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// A command macro of a palette (a command tool): its name, the command string it runs and its
    /// preview.
    /// </summary>
    public class CommandMacroInsertData
    {
        public string Name { get; set; }

        /// <summary>
        /// The command string the macro runs, as AutoCAD takes it on its command line.
        /// </summary>
        public string CommandString { get; set; }

        /// <summary>
        /// The drawing the macro inserts from.
        /// </summary>
        public string FilePath { get; set; }

        public byte[] PreviewImage { get; set; }

        /// <summary>
        /// Visibility properties to upload with the macro, by name; those with a bool value are kept.
        /// </summary>
        public Dictionary<string, object> VisibilityPropDictionary { get; set; }

        /// <summary>
        /// Sets the preview to the given image bytes.
        /// </summary>
        public void SetCommandMacroPreviewImage(byte[] image)
        {
            PreviewImage = image;
        }

        /// <summary>
        /// What the macro is for, as the user describes it.
        /// </summary>
        public string Description { get; set; }
    }
}
