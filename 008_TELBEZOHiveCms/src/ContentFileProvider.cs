/*
 * Resolves content files to paths on this computer. Revit family files go through the repository's
 * family download, which returns a metadata file path and a temp directory that is queued for
 * later removal. Other files are fetched by their id as bytes and written into the system temp
 * folder under their own file name. The path found is stored on the ContentFile, and
 * GetLocalContentAbsolutePath prefers it while that file still exists. Download failures are
 * logged or shown and give a null or empty path instead of an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Security;
using System.Threading.Tasks;
using TELBEZO.Client.Shared;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Requests;
using TELBEZO.Hive.Cms.Shared.Revit.Responses;
using TELBEZO.Revit.FamilyPreviewGeneratorUI;

namespace TELBEZO.Hive.Cms
{
    public class ContentFileProvider : IContentFileProvider
    {
        /// <summary>
        /// Application state that supplies the repository API, the downloads progress window,
        /// logging, message boxes and the list of directories to remove.
        /// </summary>
        private readonly IApplicationState _app;

        public ContentFileProvider(IApplicationState app)
        {
            _app = app;
        }

        public async Task<string> GetContentFilePathAsync(ContentFile contentFile)
        {
            var result = await GetContentFilePathAndSourceAsync(contentFile);

            // Only the path is kept; the flag telling whether it came from the Revit route is
            // dropped.
            return result.Item1;
        }

        public async Task<Tuple<string, bool>> GetContentFilePathAndSourceAsync(ContentFile contentFile)
        {
            string path;

            // For Revit families the returned path is the metadata file from the family download,
            // not the family file itself.
            if (contentFile.Rfa)
            {
                path = await DownloadRevitFamilyAndTypeCatalogAsync(contentFile);
            }
            else
            {
                path = await GetDownloadedContentFilePathAsync(contentFile);
            }

            // Where the file now lies on this computer, for the callers that read the content file's path.
            if (!string.IsNullOrEmpty(path)) contentFile.AbsolutePath = path;

            return new Tuple<string, bool>(path, contentFile.Rfa);
        }

        public async Task<string> GetContentAbsolutePathAsync(Content content, string destinationFilePath = null)
        {
            // Version 0 always selects the content's first non-null file.
            var contentFile = GetContentFile(content, 0);
            if (contentFile == null)
            {
                return null;
            }

            var path = await GetContentFilePathAsync(contentFile);
            // With no destination, or nothing downloaded, the downloaded path is returned
            // unchanged.
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(destinationFilePath))
            {
                return path;
            }

            // A bare file name has no directory part, so nothing is created and the copy goes to
            // the current directory.
            var folder = Path.GetDirectoryName(destinationFilePath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            // The copy overwrites any file already at the destination.
            File.Copy(path, destinationFilePath, true);
            return destinationFilePath;
        }

        public string GetContentInternalPath(Content content, int version)
        {
            var contentFile = GetContentFile(content, version);

            // Predicts the temp path that the byte download writes to, without checking that the
            // file exists.
            return contentFile == null ? null : Path.Combine(Path.GetTempPath(), Path.GetFileName(contentFile.FileName));
        }

        public string GetLocalContentAbsolutePath(Content content, int version)
        {
            var contentFile = GetContentFile(content, version);
            if (contentFile == null)
            {
                return null;
            }

            // A recorded path is used only while the file is still there; otherwise the
            // temp-folder location is assumed.
            return !string.IsNullOrEmpty(contentFile.AbsolutePath) && File.Exists(contentFile.AbsolutePath)
                ? contentFile.AbsolutePath
                : GetContentInternalPath(content, version);
        }

        /// <summary>
        /// The content's file of the given version; version 0, or a version it does not hold, gives
        /// its first file.
        /// </summary>
        private static ContentFile GetContentFile(Content content, int version)
        {
            // Null entries are dropped first, so the fallback file is never null.
            var files = content?.ContentFiles?.Where(f => f != null).ToList();
            if (files == null || files.Count == 0)
            {
                return null;
            }

            // With files of versions 1 and 2, version 2 gives the second file, while version 5 or
            // version 0 gives the first.
            return files.FirstOrDefault(f => version != 0 && f.FileVersion == version) ?? files[0];
        }

        private async Task<string> GetDownloadedContentFilePathAsync(ContentFile contentFile)
        {
            var path = await GetContentFileBytesAsync(contentFile);

            return path;
        }

        private async Task<string> DownloadRevitFamilyAndTypeCatalogAsync(ContentFile familyFile)
        {
            // set the downloads progress window to be visible
            _app.DownloadsProgressWindow.IsActive = true;

            // download the revit catalog and family type representation resources
            DownloadRevitFamilyResponse revitResources;

            try
            {
                // The family is requested by the file's id.
                revitResources = await _app.RepositoryApi.DownloadRevitFamilyAsync(new DownloadRevitFamilyRequest
                {
                    Data = familyFile.FileId
                });
            }
            catch (Exception e)
            {
                _app.LogError($"Failed to download Revit file for '{familyFile.FileName}' operation. Inner exception: {e.Message} {e.StackTrace}", e);

                revitResources = null;
            }

            // acknowledge that the download / local file generation failed
            if (revitResources == null)
            {
                // The progress window is switched off here only on failure.
                _app.DownloadsProgressWindow.IsActive = false;

                return null;
            }

            // after the process is completed, remove the temp directory
            _app.AddProcessedDirectoryTarget(revitResources.TempDirectoryPath);

            // The temp directory is registered before Success is checked, so it is queued for
            // removal even when generation failed.
            var success = revitResources.Success;

            // return the metadata file path
            return success ? revitResources.MetadataFilePath : null;
        }

        private async Task<string> GetContentFileBytesAsync(ContentFile contentFile)
        {
            // Stays empty when the server returns no bytes, and the caller then records no path.
            var filePath = "";

            try
            {
                var contentFileBytes = await _app.RepositoryApi.GetContentByShaAsync(new GetContentByHashRequest
                {
                    Data = contentFile.FileId
                });

                if (contentFileBytes != null)
                {
                    // Files with the same name share this path, so a later download overwrites an
                    // earlier one.
                    filePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(contentFile.FileName));

                    File.WriteAllBytes(filePath, contentFileBytes);
                }
            }
            catch (Exception e)
            {
                // The error is shown to the user rather than logged.
                _app.MessageService.Show("File Path Error", $"Unable to get server file path {contentFile.FileId}: {e.Message}");

                // no file
                return null;
            }

            return filePath;
        }
    }
}
