namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// A named value of a component of a content file.
    /// </summary>
    public class ContentFileComponentProperty
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
