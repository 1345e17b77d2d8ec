namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// A component of a content file (e.g. a block of a drawing); its properties are read by its id
    /// (api/v3/content/components/{id}/properties).
    /// </summary>
    public class ContentFileComponent
    {
        public System.Guid Id { get; set; }

        public string Name { get; set; }
    }
}
