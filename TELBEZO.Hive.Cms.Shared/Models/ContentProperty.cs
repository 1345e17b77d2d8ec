namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// An additional property of a piece of content.
    /// </summary>
    public class ContentProperty
    {
    }
}
