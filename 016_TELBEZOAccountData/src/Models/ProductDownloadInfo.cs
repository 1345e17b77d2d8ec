/*
 * Describes where to fetch the newest release of a product: its version, file name and download
 * URI, and the constructor refuses incomplete data.
 */
using System;

namespace TELBEZO.Account.Data.Models
{
    public class ProductDownloadInfo
    {
        public ProductVersion LatestVersion { get; set; }
        public string FileName { get; set; }
        public string DownloadUri { get; set; }

        /// <summary>
        /// Leaves all three properties null; only the other constructor enforces that they are set.
        /// </summary>
        [Obsolete("This constructor is only for serialization")]
        public ProductDownloadInfo()
        {
        }

        public ProductDownloadInfo(
            ProductVersion latestVersion,
            string fileName,
            string downloadUri)
        {
            if (latestVersion == null)
            {
                throw new ArgumentNullException("latestVersion");
            }
            // Whitespace-only strings count as missing, so " " throws ArgumentNullException just
            // as null does.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            if (string.IsNullOrWhiteSpace(downloadUri))
            {
                throw new ArgumentNullException("downloadUri");
            }

            LatestVersion = latestVersion;
            FileName = fileName;
            DownloadUri = downloadUri;
        }
    }
}
