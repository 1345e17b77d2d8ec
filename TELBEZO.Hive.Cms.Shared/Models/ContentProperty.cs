namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// An additional property of a piece of content: a key and its value, and where it was read from.
    /// </summary>
    public class ContentProperty
    {
        /// <summary>
        /// Where the property was read from; none when not said.
        /// </summary>
        public ContentSource? Source { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

        public ContentProperty()
        {
        }

        public ContentProperty(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
