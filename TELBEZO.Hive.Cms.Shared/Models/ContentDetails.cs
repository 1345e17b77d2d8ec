namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A piece of content with its properties, tags and components, as the details route returns it.</summary>
    public class ContentDetails
    {
        /// <summary>
        /// The AutoCAD commands the content runs (command macros and CIM templates): comma separated,
        /// as stored with the content; may contain '#' characters that are not part of a command.
        /// </summary>
        public string RunAutoCADCommands { get; set; }

        public System.Guid ContentId { get; set; }
    }
}
