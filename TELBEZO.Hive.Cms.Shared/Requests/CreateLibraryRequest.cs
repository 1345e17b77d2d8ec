/*
 * Carries only the name the new library gets.
 */
namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Creates a library.</summary>
    public class CreateLibraryRequest
    {
        public string Name { get; set; }
    }
}
