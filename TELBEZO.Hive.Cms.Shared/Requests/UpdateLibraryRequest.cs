/*
 * Carries only the name the library is given.
 */
namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Changes a library.</summary>
    public class UpdateLibraryRequest
    {
        public string Name { get; set; }
    }
}
