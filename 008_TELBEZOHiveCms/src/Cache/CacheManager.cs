/*
 * Groups nine separate caches behind one object, so callers reach all of them through a single
 * dependency. Each cache is handed in through the constructor and exposed read-only through a
 * matching property. The manager keeps no state of its own and calls nothing on the caches, so
 * refreshing and reading stay with each cache.
 */
namespace TELBEZO.Hive.Cms.Cache
{
    public class CacheManager : ICacheManager
    {
        private readonly IHomeTileCache _homeTiles;
        private readonly ILibraryCache _libraries;
        private readonly ITagCache _tags;
        private readonly IRevitCategoryCache _revitCategories;
        private readonly IRevitFamilyHostCache _revitFamilyHosts;
        private readonly ISavedSearchCache _savedSearches;
        private readonly IContentCache _contents;
        private readonly IAcadCategoryCache _acadCategories;
        private readonly IFileExtensionCache _fileExtensions;

        public IHomeTileCache HomeTiles => _homeTiles;
        public ILibraryCache Libraries => _libraries;
        public ITagCache Tags => _tags;
        public IRevitCategoryCache RevitCategories => _revitCategories;
        public IRevitFamilyHostCache RevitFamilyHosts => _revitFamilyHosts;
        public ISavedSearchCache SavedSearches => _savedSearches;
        public IContentCache Contents => _contents;
        public IAcadCategoryCache AcadCategories => _acadCategories;
        public IFileExtensionCache FileExtensions => _fileExtensions;

        /// <summary>
        /// Parameters run in a different order from the fields: revitFamilyHosts comes after
        /// acadCategories, so positional callers must follow this list. No argument is
        /// null-checked.
        /// </summary>
        public CacheManager(
            IHomeTileCache homeTiles,
            ILibraryCache libraries,
            ITagCache tags,
            IRevitCategoryCache revitCategories,
            ISavedSearchCache savedSearches,
            IContentCache contents,
            IAcadCategoryCache acadCategories,
            IRevitFamilyHostCache revitFamilyHosts,
            IFileExtensionCache fileExtensions
            )
        {
            // The fields are readonly, so the set of caches cannot change after construction.
            _homeTiles = homeTiles;
            _libraries = libraries;
            _tags = tags;
            _revitCategories = revitCategories;
            _revitFamilyHosts = revitFamilyHosts;
            _savedSearches = savedSearches;
            _contents = contents;
            _acadCategories = acadCategories;
            _fileExtensions = fileExtensions;
        }
    }
}
