/*
 * Carries only the name the tag is given.
 */
namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Changes a tag.</summary>
    public class UpdateTagRequest
    {
        public string Name { get; set; }
    }
}
