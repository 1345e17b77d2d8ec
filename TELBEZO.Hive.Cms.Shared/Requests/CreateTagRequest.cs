/*
 * Carries only the name the new tag gets.
 */
namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Creates a tag.</summary>
    public class CreateTagRequest
    {
        public string Name { get; set; }
    }
}
