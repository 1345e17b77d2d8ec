/*
 * Groups the program's caches behind one object. There is one property for each kind of cached
 * data, so callers reach any cache through this single manager.
 */
namespace TELBEZO.Hive.Cms.Cache
{
    public interface ICacheManager
    {
        IHomeTileCache HomeTiles { get; }
        ILibraryCache Libraries { get; }
        ITagCache Tags { get; }
        IRevitCategoryCache RevitCategories { get; }
        ISavedSearchCache SavedSearches { get; }
        IContentCache Contents { get; }
        IAcadCategoryCache AcadCategories { get; }
        IRevitFamilyHostCache RevitFamilyHosts { get; }
        IFileExtensionCache FileExtensions { get; }
    }
}
