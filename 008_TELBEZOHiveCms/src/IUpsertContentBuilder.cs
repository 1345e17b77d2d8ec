using TELBEZO.Hive.Cms.Shared.Requests;

namespace TELBEZO.Hive.Cms
{
    public interface IUpsertContentBuilder
    {
        /// <summary>
        /// uploadContent selects whether the file content is sent as well.
        /// </summary>
        UpsertContent Build(string filePath, bool uploadContent);

        /// <summary>
        /// Fluent form: a builder for one content, its options, then the upload itself.
        /// </summary>
        IUpsertContentBuilder WithContent(TELBEZO.Hive.Cms.UI.Shared.Models.ContentData content);

        IUpsertContentBuilder WithGenerateActivity(bool generateActivity);

        IUpsertContentBuilder WithUploadRevitType(bool uploadRevitType);

        IUpsertContentBuilder WithUploadContent(bool uploadContent);

        IUpsertContentBuilder WithUploadPreview(bool uploadPreview);

        IUpsertContentBuilder WithIncrementRevision(bool incrementRevision);

        System.Threading.Tasks.Task<UpsertContentBuilderResult> WithUpsertAsync(
            System.Guid organizationId,
            System.Collections.Generic.IReadOnlyCollection<System.Guid> libraryIds,
            System.Collections.Generic.IReadOnlyCollection<System.Guid> tagIds,
            string revisionNote,
            DesignApplication.DesignApplication designApplication,
            string previewGeneratorSettings,
            bool updateExistingContent);
    }

    /// <summary>
    /// What an upload through the builder gave: the server's upsert response.
    /// </summary>
    public class UpsertContentBuilderResult
    {
        public TELBEZO.Hive.Cms.Shared.Responses.UpsertContentResponse UpsertContentResponse { get; set; }
    }
}
