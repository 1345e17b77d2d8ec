/*
 * Delete choices for one content: all or selected versions, and its source.
 */
namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IDeleteContentViewModel
    {
        TELBEZO.Hive.Cms.Shared.Models.Content Content { get; }
        bool DeleteAllVersions { get; set; }
        bool DeleteSelectedVersions { get; set; }
        bool DeleteSource { get; set; }
    }
}
