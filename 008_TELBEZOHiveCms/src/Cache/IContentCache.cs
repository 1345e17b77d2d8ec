/*
 * Declares a file cache for content. Initialize takes the cache folder and the age settings and
 * reports through its out flag whether the folder was found. Paths can then be looked up and
 * checked against a write time, and files saved.
 */
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Responses;
using System;

namespace TELBEZO.Hive.Cms.Cache
{
    public interface IContentCache
    {
        void Initialize(string contentCacheFolderPath, bool deleteOldCachedContent, int deleteCachedContentOlderThanNoOfDays, out bool contentCacheFolderFound);

        string GetCacheContentFilePath(ContentFile contentFile);

        bool IsLatestContent(ContentFile contentFile, DateTime lastWriteDateTimeUtc);

        string Save(DownloadRevitFamilyResponse response);

        string Save(ContentFile contentFile, byte[] contentFileBytes);
    }
}
