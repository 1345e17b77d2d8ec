using TELBEZO.Hive.Cms.Shared.Requests;

namespace TELBEZO.Hive.Cms
{
    public interface IUpsertContentBuilder
    {
        /// <summary>
        /// uploadContent selects whether the file content is sent as well.
        /// </summary>
        UpsertContent Build(string filePath, bool uploadContent);
    }
}
