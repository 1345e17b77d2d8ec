using System.IO;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    public static class FileItemExtensions
    {
        /// <summary>
        /// The content data a design application's file requests carry for this item: the data
        /// the design application read for it when there is some, else the item's name, path,
        /// preview and the file's size and times (the size the item gives when the file is not
        /// there). The file's bytes are not read.
        /// </summary>
        public static ContentData ToModel(this FileItem fileItem)
        {
            if (fileItem == null)
                return null;

            if (fileItem.Content != null)
                return fileItem.Content;

            var contentData = new ContentData
            {
                Name = fileItem.Name,
                FilePath = fileItem.Path,
                FileSizeInBytes = fileItem.SizeInKb * 1024,
                PreviewImageBytes = fileItem.PreviewImageBytes
            };

            if (!string.IsNullOrEmpty(fileItem.Path) && File.Exists(fileItem.Path))
            {
                var fileInfo = new FileInfo(fileItem.Path);
                contentData.FileSizeInBytes = fileInfo.Length;
                contentData.FileCreatedAt = fileInfo.CreationTimeUtc;
                contentData.FileModifiedAt = fileInfo.LastWriteTimeUtc;
            }

            return contentData;
        }
    }
}
