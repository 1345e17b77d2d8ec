/*
 * Declares the asynchronous client surface the desktop app uses to reach the CMS server.
 * IHiveCmsClient gathers one sub-client per area behind a property, and the interfaces after it
 * declare each area's calls. Every method returns a Task, so results and failures arrive only when
 * the call is awaited. Three methods sit on IHiveCmsClient itself as shortcuts into the
 * organization and AutoCAD sub-clients. GetContentProcessorSettingsAsync takes no organization, so
 * it depends on GetOrganizationSettingsAsync having run first; called before that, it yields null.
 */
using System;

namespace TELBEZO.Hive.Cms.Clients
{
    /// <summary>
    /// Callers reach every area through this one object, and the sub-client properties have getters
    /// only, so a caller cannot swap a sub-client.
    /// </summary>
    public interface IHiveCmsClient
    {
        IAppClient App { get; }
        IHomeTileClient HomeTiles { get; }
        IContentClient Contents { get; }
        IFeedbackClient Feedbacks { get; }
        ILibraryClient Libraries { get; }
        IOrganizationClient Organizations { get; }
        ISavedSearchClient SavedSearches { get; }
        ISessionClient Sessions { get; }
        ITagClient Tags { get; }
        IUserClient Users { get; }

        /// <summary>
        /// The three Revit sub-clients split families, whole projects and single project elements;
        /// projects and elements are upserted without returning a result.
        /// </summary>
        IRevitFamilyClient RevitFamilies { get; }
        IRevitProjectClient RevitProjects { get; }
        IRevitProjectElementClient RevitProjectElements { get; }

        /// <summary>
        /// The AutoCAD sub-clients cover content, blocks and palettes; palette upserts take a block
        /// request, as IAcadPaletteClient shows.
        /// </summary>
        IAcadContentClient AcadContents { get; }
        IAcadBlockClient AcadBlocks { get; }
        IAcadPaletteClient AcadPalettes { get; }

        /// <summary>
        /// The property named SupportClients returns a single ISupportClient, whose one call
        /// submits a support request.
        /// </summary>
        ISupportClient SupportClients { get; }

        /// <summary>
        /// The settings of the organization (Organizations.GetSettingsAsync).
        /// </summary>
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.OrganizationSettings> GetOrganizationSettingsAsync(Guid organizationId);

        /// <summary>
        /// The content processor settings of the organization whose settings were last read through
        /// GetOrganizationSettingsAsync; null when none was read yet.
        /// </summary>
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.ContentProcessorSettings> GetContentProcessorSettingsAsync();

        /// <summary>
        /// Stores the component properties (file types) of an AutoCAD category on the server
        /// (AcadContents.WriteComponentPropertiesAsync).
        /// </summary>
        System.Threading.Tasks.Task WriteAcadComponentPropertiesToCTCDBAsync<TFileType>(int categoryId, System.Collections.Generic.IEnumerable<TFileType> fileTypes);
    }

    /// <summary>
    /// UpsertAsync sends the request and returns a Content, with useStream passed as the caller
    /// sets it.
    /// </summary>
    public interface IAcadContentClient
    {
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.Content> UpsertAsync(TELBEZO.Hive.Cms.Shared.Acad.Requests.UpsertAcadContentRequest request, bool useStream);
        /// <summary>
        /// TFileType has no constraint, so this interface fixes nothing about the items' shape; the
        /// category is named by an int id rather than a Guid.
        /// </summary>
        System.Threading.Tasks.Task WriteComponentPropertiesAsync<TFileType>(int categoryId, System.Collections.Generic.IEnumerable<TFileType> fileTypes);
    }

    /// <summary>
    /// The three parameterless calls read the latest version, the minimum supported version and the
    /// download address; the three after them return the same kinds of values for the updater.
    /// </summary>
    public interface IAppClient
    {
        System.Threading.Tasks.Task<Version> GetLatestVersionAsync();
        System.Threading.Tasks.Task<Version> GetMinimumSupportedVersionAsync();
        System.Threading.Tasks.Task<string> GetDownloadUriAsync();

        /// <summary>
        /// The updater's calls: the server's versions and installer address (the user, tool folder and
        /// file name of the older file-based check are not needed by the server).
        /// </summary>
        System.Threading.Tasks.Task<Version> GetMinimumSupportedVersion(object user, string toolRootPath, string versionFileName);
        /// <summary>
        /// Returns a Version, which compares component by component, so it can be checked against
        /// the running version.
        /// </summary>
        System.Threading.Tasks.Task<Version> GetLatestVersion(object user, string toolRootPath, string versionFileName);
        /// <summary>
        /// The installer comes back as a string, not as file bytes.
        /// </summary>
        System.Threading.Tasks.Task<string> GetInstallerFile(object user, string toolRootPath, string installerFileName);
    }

    /// <summary>
    /// Covers one content item's files, reviews, favourites, attachments, libraries, tags and
    /// preview image, plus search, suggestions, export and existence checks.
    /// </summary>
    public interface IContentClient
    {
        /// <summary>
        /// Unlike the Revit family upsert, which returns an UpsertContentResponse, this returns the
        /// Content itself.
        /// </summary>
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.Content> UpsertAsync(TELBEZO.Hive.Cms.Shared.Requests.UpsertContentRequest request, bool useSteam);
        /// <summary>
        /// Both flags default to false, so GetDetailsAsync(id) asks for the full details; setting
        /// either to true leaves that part out.
        /// </summary>
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.ContentDetails> GetDetailsAsync(Guid contentId, bool excludeProperties = false, bool excludeContentFileComponents = false);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Responses.SearchContentResponse> SearchAsync(TELBEZO.Hive.Cms.Shared.Requests.SearchContentRequest request);
        /// <summary>
        /// Takes the same SearchContentRequest as SearchAsync but returns a SuggestContentResponse.
        /// </summary>
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Responses.SuggestContentResponse> SuggestAsync(TELBEZO.Hive.Cms.Shared.Requests.SearchContentRequest request);
        /// <summary>
        /// Downloads by content file id, not content id, and returns the whole file as a byte array
        /// in memory.
        /// </summary>
        System.Threading.Tasks.Task<byte[]> DownloadFileAsync(Guid contentFileId);
        System.Threading.Tasks.Task LoadedAsync(Guid contentId, TELBEZO.Hive.Cms.Shared.Requests.ContentLoadedRequest request);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.ContentReview> GetMyReviewAsync(Guid contentId);
        /// <summary>
        /// page and pageSize have no defaults here, unlike the component listings further down; the
        /// result is an IPagedList.
        /// </summary>
        System.Threading.Tasks.Task<TELBEZO.Client.Shared.Collections.IPagedList<TELBEZO.Hive.Cms.Shared.Models.ContentReview>> GetReviewsAsync(Guid contentId, int page, int pageSize);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.ContentReview> SubmitReviewAsync(Guid contentId, TELBEZO.Hive.Cms.Shared.Requests.UpsertContentReviewRequest request);
        /// <summary>
        /// Only organizationId and filePath must be given; fileName, revitCategoryId and
        /// displayUnit are optional and default to null.
        /// </summary>
        System.Threading.Tasks.Task<bool> ExistsAsync(Guid organizationId, string filePath, string fileName = null, int? revitCategoryId = null, TELBEZO.Hive.Cms.Shared.Models.DisplayUnit? displayUnit = null);
        System.Threading.Tasks.Task DeleteReviewAsync(Guid contentId);
        /// <summary>
        /// One overload takes only the content id; this one also names the review.
        /// </summary>
        System.Threading.Tasks.Task DeleteReviewAsync(Guid contentId, Guid reviewId);
        System.Threading.Tasks.Task MarkAsFavoriteAsync(Guid contentId);
        System.Threading.Tasks.Task RemoveFavoriteAsync(Guid contentId);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.ContentAttachment> AddAttachmentAsync(Guid contentId, TELBEZO.Hive.Cms.Shared.Requests.AddContentAttachmentRequest request);
        System.Threading.Tasks.Task<TELBEZO.Client.Shared.Collections.IPagedList<TELBEZO.Hive.Cms.Shared.Models.ContentAttachment>> GetAttachmentsAsync(Guid contentId, int page, int pageSize);
        System.Threading.Tasks.Task RemoveAttachmentAsync(Guid contentId, Guid attachmentId);
        System.Threading.Tasks.Task<byte[]> DownloadAttachmentAsync(Guid contentId, Guid attachmentId);
        System.Threading.Tasks.Task DeleteAsync(Guid contentId);
        /// <summary>
        /// This overload also takes a versions string, matching the delete dialog's choice between
        /// all and selected versions.
        /// </summary>
        System.Threading.Tasks.Task DeleteAsync(Guid contentId, string versions);
        /// <summary>
        /// The four library and tag calls each take many ids at once and return a Content.
        /// </summary>
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.Content> AddLibrariesAsync(Guid contentId, System.Collections.Generic.IEnumerable<Guid> libraryIds);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.Content> RemoveLibrariesAsync(Guid contentId, System.Collections.Generic.IEnumerable<Guid> libraryIds);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.Content> AddTagsAsync(Guid contentId, System.Collections.Generic.IEnumerable<Guid> tagIds);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.Content> RemoveTagsAsync(Guid contentId, System.Collections.Generic.IEnumerable<Guid> tagIds);
        /// <summary>
        /// Returns a string result; RevertToOriginalPreviewImageAsync goes back to the original
        /// image.
        /// </summary>
        System.Threading.Tasks.Task<string> AssignPreviewImageAsync(Guid contentId, TELBEZO.Hive.Cms.Shared.Requests.AssignPreviewImageRequest request);
        System.Threading.Tasks.Task RevertToOriginalPreviewImageAsync(Guid contentId);
        System.Threading.Tasks.Task<double> GetAverageRatingAsync(Guid contentId);
        System.Threading.Tasks.Task ExportContentAsync(TELBEZO.Hive.Cms.Shared.Requests.ContentExportRequest request);
        /// <summary>
        /// GetTagsAsync returns ids with names, GetTagNamesAsync the names alone.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.List<TELBEZO.Hive.Cms.Shared.Models.IdName>> GetTagsAsync(Guid contentId);
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetTagNamesAsync(Guid contentId);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.Content> GetContentByFilePathAsync(string path);
        /// <summary>
        /// Both filePath and Name are optional and default to null.
        /// </summary>
        System.Threading.Tasks.Task<bool> NameExistsAsync(Guid organizationId, string filePath = null, string Name = null);
        /// <summary>
        /// Lists the file component names of one content version, 50 per page from page 1 by
        /// default; name is optional.
        /// </summary>
        System.Threading.Tasks.Task<TELBEZO.Client.Shared.Collections.IPagedList<TELBEZO.Hive.Cms.Shared.Models.IdName>> GetContentFileComponentNamesAsync(System.Guid contentId, int version, string name = null, int page = 1, int pageSize = 50);
        /// <summary>
        /// For one component id, defaults to 1000 properties per page, starting at page 1.
        /// </summary>
        System.Threading.Tasks.Task<TELBEZO.Client.Shared.Collections.IPagedList<TELBEZO.Hive.Cms.Shared.Models.ContentFileComponentProperty>> GetContentFileComponentPropertiesAsync(System.Guid componentId, int page = 1, int pageSize = 1000);
        /// <summary>
        /// useCentralModelPath must be given here; it has no default.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.List<TELBEZO.Hive.Cms.Shared.Models.ContentLoadedAt>> GetContentLoadedAtByFilePathAsync(string path, bool useCentralModelPath);
    }

    public interface IFeedbackClient
    {
        System.Threading.Tasks.Task SubmitFeedbackAsync(TELBEZO.Hive.Cms.Shared.Requests.SubmitFeedbackRequest request);
    }

    /// <summary>
    /// GetAsync and GetHomeTilesAsync have the same signature and return type; SaveAsync updates
    /// one tile by its id.
    /// </summary>
    public interface IHomeTileClient
    {
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TELBEZO.Hive.Cms.Shared.Models.HomeTile>> GetAsync();
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TELBEZO.Hive.Cms.Shared.Models.HomeTile>> GetHomeTilesAsync();
        System.Threading.Tasks.Task SaveAsync(Guid homeTileId, TELBEZO.Hive.Cms.Shared.Requests.UpdateHomeTileRequest request);
    }

    /// <summary>
    /// GetLibrariesAsync takes no page arguments yet returns an IPagedList; GetMyLibrariesAsync
    /// returns MyLibrary entries instead.
    /// </summary>
    public interface ILibraryClient
    {
        System.Threading.Tasks.Task<TELBEZO.Client.Shared.Collections.IPagedList<TELBEZO.Hive.Cms.Shared.Models.Library>> GetLibrariesAsync();
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TELBEZO.Hive.Cms.Shared.Models.MyLibrary>> GetMyLibrariesAsync();
        System.Threading.Tasks.Task DeleteAsync(Guid libraryId);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.Library> UpdateAsync(Guid libraryId, TELBEZO.Hive.Cms.Shared.Requests.UpdateLibraryRequest request);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.Library> CreateAsync(TELBEZO.Hive.Cms.Shared.Requests.CreateLibraryRequest request);
    }

    /// <summary>
    /// Settings are read and saved per organization id; the preview generator settings travel as a
    /// plain string, while the others are typed models.
    /// </summary>
    public interface IOrganizationClient
    {
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.OrganizationSettings> GetSettingsAsync(Guid organizationId);
        System.Threading.Tasks.Task SaveSettingsAsync(Guid organizationId, TELBEZO.Hive.Cms.Shared.Models.OrganizationSettings organizationSettings);
        System.Threading.Tasks.Task SaveContentProcessorSettingsAsync(Guid organizationId, TELBEZO.Hive.Cms.Shared.Models.ContentProcessorSettings settings);
        System.Threading.Tasks.Task SaveRevitFamilyPreviewGeneratorSettingsAsync(Guid organizationId, string settings);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.ContentProcessorSettings> GetContentProcessorSettingsAsync(Guid organizationId);
    }

    /// <summary>
    /// Both this interface and the next pair GetAsync with a longer-named method of the same return
    /// type.
    /// </summary>
    public interface IRevitCategoryClient
    {
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TELBEZO.Hive.Cms.Shared.Revit.Models.RevitCategory>> GetAsync();
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TELBEZO.Hive.Cms.Shared.Revit.Models.RevitCategory>> GetRevitCategories();
    }

    public interface IRevitFamilyHostClient
    {
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TELBEZO.Hive.Cms.Shared.Revit.Models.RevitFamilyHost>> GetAsync();
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TELBEZO.Hive.Cms.Shared.Revit.Models.RevitFamilyHost>> GetRevitFamilyHostsAsync();
    }

    /// <summary>
    /// Project and project element upserts return no result; only the project upsert takes the
    /// useSteam flag.
    /// </summary>
    public interface IRevitProjectClient
    {
        System.Threading.Tasks.Task UpsertAsync(TELBEZO.Hive.Cms.Shared.Revit.Requests.UpsertRevitProjectRequest request, bool useSteam);
    }

    public interface IRevitProjectElementClient
    {
        System.Threading.Tasks.Task UpsertAsync(TELBEZO.Hive.Cms.Shared.Revit.Requests.UpsertRevitProjectElementRequest request);
    }

    /// <summary>
    /// ExistsAsync checks a name within a SavedSearchScope; GetAllAsync and GetUserSavedSearches
    /// both return sets of saved searches.
    /// </summary>
    public interface ISavedSearchClient
    {
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.SavedSearch> SaveAsync(TELBEZO.Hive.Cms.Shared.Requests.UpsertSavedSearchRequest request);
        System.Threading.Tasks.Task<bool> ExistsAsync(string name, TELBEZO.Hive.Cms.Shared.Models.SavedSearchScope scope);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.SavedSearch> GetByIdAsync(Guid savedSearchId);
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TELBEZO.Hive.Cms.Shared.Models.SavedSearch>> GetAllAsync();
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TELBEZO.Hive.Cms.Shared.Models.SavedSearch>> GetUserSavedSearches();
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.SavedSearch> UpdateAsync(Guid savedSearchId, TELBEZO.Hive.Cms.Shared.Requests.UpdateSavedSearchRequest request);
        System.Threading.Tasks.Task DeleteAsync(Guid savedSearchId);
    }

    /// <summary>
    /// StartAsync returns a StartSessionResponse; EndAsync takes no arguments.
    /// </summary>
    public interface ISessionClient
    {
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Responses.StartSessionResponse> StartAsync();
        System.Threading.Tasks.Task EndAsync();
    }

    public interface ISupportClient
    {
        System.Threading.Tasks.Task SubmitAsync(TELBEZO.Hive.Cms.Shared.Requests.SubmitSupportRequest request);
    }

    public interface ITagClient
    {
        /// <summary>
        /// organizationId may be null, and page and pageSize have no defaults.
        /// </summary>
        System.Threading.Tasks.Task<TELBEZO.Client.Shared.Collections.IPagedList<TELBEZO.Hive.Cms.Shared.Models.Tag>> GetAsync(Guid? organizationId, int page, int pageSize);
        /// <summary>
        /// GetMyTagsAsync and ListTagsAsync share a signature and both return MyTag entries.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TELBEZO.Hive.Cms.Shared.Models.MyTag>> GetMyTagsAsync();
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TELBEZO.Hive.Cms.Shared.Models.MyTag>> ListTagsAsync();
        /// <summary>
        /// One page of tags from the same route as GetAsync, with pageParams.Sort passed as "sort" (the caches
        /// filter with it: "organizationId;{id}" or "organizationType;0").
        /// </summary>
        System.Threading.Tasks.Task<TELBEZO.Client.Shared.Collections.IPagedList<TELBEZO.Hive.Cms.Shared.Models.Tag>> ReadAllTagsAsync(CMS.Shared.Api.PageParamsModel pageParams);
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.Tag> CreateAsync(TELBEZO.Hive.Cms.Shared.Requests.CreateTagRequest request);
        /// <summary>
        /// CreateAsync and UpdateAsync each return the resulting Tag; an update names its tag by
        /// id.
        /// </summary>
        System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.Tag> UpdateAsync(Guid tagId, TELBEZO.Hive.Cms.Shared.Requests.UpdateTagRequest request);
    }

    /// <summary>
    /// The only user call saves the user's settings.
    /// </summary>
    public interface IUserClient
    {
        System.Threading.Tasks.Task SaveSettingsAsync(TELBEZO.Hive.Cms.Shared.Models.UserSettings userSettings);
    }
}
