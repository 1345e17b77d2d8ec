namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// The property that records the type (file) name an AutoCAD item was uploaded from, so that a
    /// substitute (preview) block can be traced to the original.
    /// </summary>
    public class OriginalTypeName
    {
        public OriginalTypeName(string value)
        {
            Value = value;
        }

        /// <summary>
        /// The name of the property as it is uploaded.
        /// </summary>
        public string PropertyName => "OriginalTypeName";

        /// <summary>
        /// The original type name: the file name without its extension.
        /// </summary>
        public string Value { get; }
    }
}
