/*
 * Stores downloaded content files in a folder on disk and maps each content item to a fixed file
 * path inside it. Until Initialize runs, paths use the default folder under the user data folder,
 * which the constructor sets. Initialize may switch to a given folder and prune old files. Save
 * writes the bytes and IsLatestContent checks freshness. Both build their path through the private
 * GetCacheContentFilePath, so a file saved for an item is the one later checked for it.
 */
using TELBEZO.Hive.Cms.Shared.Constants;
using TELBEZO.Hive.Cms.Shared.Exceptions;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Responses;
using TELBEZO.SharedProps.Hive.Cms.Acad;
using TELBEZO.Util.IOTools;
using TELBEZO.Util.LoggingTools;
using System;
using System.IO;
using System.Linq;

namespace TELBEZO.Hive.Cms.Cache
{
    public class ContentCache : IContentCache
    {
        #region Fields

        private readonly ILogger _logger;
        /// <summary>
        /// Not readonly because Initialize may replace the default folder the constructor set;
        /// every later path is built under whatever folder is current.
        /// </summary>
        private string _contentCacheFolderPath;

        #endregion Fields

        #region Constructor

        public ContentCache(ILogger logger)
        {
            _logger = logger;
            _contentCacheFolderPath = GetDefaultContentCacheFolderPath();
        }

        #endregion Constructor

        #region Public Methods

        public void Initialize(string contentCacheFolderPath,
                               bool deleteOldCachedContent,
                               int deleteCachedContentOlderThanNoOfDays,
                               out bool contentCacheFolderFound)
        {
            // A folder that does not exist falls back to the default folder and reports false, so
            // no old content is deleted in that case, even if the default folder exists.
            _contentCacheFolderPath = GetContentCacheFolderPath(contentCacheFolderPath, out contentCacheFolderFound);

            if (contentCacheFolderFound && deleteOldCachedContent)
            {
                // Zero days removes the whole cache folder recursively, the folder itself
                // included. Any positive count prunes only files older than that count and leaves
                // the folder in place.
                if (deleteCachedContentOlderThanNoOfDays == 0)
                {
                    Directory.Delete(_contentCacheFolderPath, true);
                    _logger.LogInformation($"Old cached content deleted from folder '{_contentCacheFolderPath}'");
                }
                else
                {
                    DeleteOldCachedFiles(_contentCacheFolderPath, deleteCachedContentOlderThanNoOfDays);
                }
            }
        }

        /// <summary>
        /// Link files get a fixed title instead of their own file name, so the path depends on
        /// content type, version and display unit.
        /// </summary>
        public string GetCacheContentFilePath(ContentFile contentFile)
        {
            string contentFileNameWithExtension = GetCachedContentFileName(contentFile);
            return GetCacheContentFilePath(contentFileNameWithExtension, contentFile.FileVersion, contentFile.DisplayUnit);
        }

        /// <summary>
        /// True only when a cached file exists and the given server write time is not later than
        /// the cached file's write time.
        /// </summary>
        public bool IsLatestContent(ContentFile contentFile, DateTime lastWriteDateTimeUtc)
        {
            string contentFileNameWithExtension = GetCachedContentFileName(contentFile);
            return IsLatestContent(contentFileNameWithExtension,
                                   lastWriteDateTimeUtc,
                                   contentFile.FileVersion,
                                   contentFile.DisplayUnit);
        }

        public string Save(ContentFile contentFile, Byte[] contentFileBytes)
        {
            string contentFileNameWithExtension = GetCachedContentFileName(contentFile);
            return Save(contentFileNameWithExtension, contentFileBytes, contentFile.FileVersion, contentFile.DisplayUnit);
        }

        public string Save(DownloadRevitFamilyResponse response)
        {
            // Revit families are named "{RevitFamilyId}-{FileId}" plus the cached family
            // extension, so two downloads of the same family with different file ids get separate
            // files.
            string contentFileNameWithExtension = $"{response.RevitFamily.RevitFamilyId}-{response.FileId}{AcadConstants.RevitFamily.CachedRevitFamilyFileExtension}";
            return Save(contentFileNameWithExtension, response.RevitFamilyBlobFileBytes, response.RevitFamily.FileVersion, response.RevitFamily.DisplayUnit);
        }

        #endregion Public Methods

        #region Private Methods

        private string GetContentCacheFolderPath(string contentCacheFolderPath, out bool contentCacheFolderFound)
        {
            contentCacheFolderFound = IOTools.IsFolderExists(contentCacheFolderPath);
            return contentCacheFolderFound ? contentCacheFolderPath : GetDefaultContentCacheFolderPath();
        }

        private string Save(string contentFileNameWithExtension, Byte[] contentFileBytes, int? fileVersion, DisplayUnit? displayUnit)
        {
            string cachedContentFilePath = GetCacheContentFilePath(contentFileNameWithExtension, fileVersion, displayUnit);
            // The file's folder is created when missing, which matters after a zero-day Initialize
            // has deleted the whole cache folder.
            IOTools.CreateFileFolderIfNotExist(cachedContentFilePath);
            IOTools.WriteAllBytesToFile(cachedContentFilePath, contentFileBytes);
            _logger.LogDebug($"Content downloaded from smart cloud uploaded to cache at location '{cachedContentFilePath}'");
            return cachedContentFilePath;
        }

        /// <summary>
        /// Version and display unit are inserted before the extension. For example, "Door.rfa" with
        /// version 3 and no display unit becomes "Door (version 3).rfa" in the current cache
        /// folder. With neither value set, the plain name is kept.
        /// </summary>
        private string GetCacheContentFilePath(string contentFileNameWithExtension, int? fileVersion, DisplayUnit? displayUnit)
        {
            string fileName = Path.GetFileNameWithoutExtension(contentFileNameWithExtension);
            string extension = Path.GetExtension(contentFileNameWithExtension);

            if (fileVersion != null)
            {
                fileName += $" (version {fileVersion})";
            }

            if (displayUnit != null)
            {
                fileName += $" ({displayUnit.GetDescription()})";
            }

            fileName += extension;

            return Path.Combine(_contentCacheFolderPath, fileName);
        }

        private bool IsLatestContent(string contentFileNameWithExtension,
                                    DateTime lastWriteDateTimeUtc,
                                    int? fileVersion,
                                    DisplayUnit? displayUnit)
        {
            string cachedContentFilePath = GetCacheContentFilePath(contentFileNameWithExtension, fileVersion, displayUnit);
            bool cachedContentFileFound = IOTools.IsFileExists(cachedContentFilePath);

            if (!cachedContentFileFound)
            {
                return false;
            }

            DateTime localLastWriteDateTimeUtc = File.GetLastWriteTimeUtc(cachedContentFilePath);
            // Equal times count as up to date; only a strictly newer server time makes the cached
            // copy stale.
            return lastWriteDateTimeUtc <= localLastWriteDateTimeUtc;
        }

        private string GetCachedContentFileName(ContentFile contentFile)
        {
            // Every link file maps to the same name, so link files with the same version and
            // display unit share one cached file.
            return contentFile.ContentType == ContentType.LinkFile ?
                    AcadConstants.SmartLinkFile.SmartLinkFileNameNoExtensionTitle :
                    contentFile.FileName;
        }

        private string GetDefaultContentCacheFolderPath()
        {
            return Path.Combine(HiveCmsConstants.HiveCmsUserDataFolderPath, HiveCmsConstants.CacheFolderName, HiveCmsConstants.ContentsFolderName);
        }

        private void DeleteOldCachedFiles(string contentCacheFolderPath, int deleteCachedFileOlderThanNoOfDays)
        {
            // Searches every subfolder. The age is fractional days and the test is strict, so with
            // 7 days a file written 7.5 days ago is deleted and one written 6.9 days ago is kept;
            // empty folders stay.
            string[] filesToDelete = Directory
                                        .GetFiles(contentCacheFolderPath, "*", SearchOption.AllDirectories)
                                        .Select(filePath => new
                                        {
                                            FilePath = filePath,
                                            LastWriteDateTimeUtc = File.GetLastWriteTimeUtc(filePath)
                                        })
                                        .Where(fileModel => DateTime.UtcNow.Subtract(fileModel.LastWriteDateTimeUtc).TotalDays > deleteCachedFileOlderThanNoOfDays)
                                        .Select(fileModel => fileModel.FilePath)
                                        .ToArray();

            if (filesToDelete.Length == 0)
            {
                _logger.LogDebug($"No old cached contents to delete from folder '{_contentCacheFolderPath}'");
                return;
            }

            foreach (string file in filesToDelete)
            {
                File.Delete(file);
                _logger.LogDebug($"Old cached file '{file}' deleted");
            }

            _logger.LogInformation($"Old cached contents deleted from folder '{_contentCacheFolderPath}'");
        }

        #endregion Private Methods
    }
}
