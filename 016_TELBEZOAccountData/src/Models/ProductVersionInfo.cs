/*
 * Reports the outcome of a version check: whether the version is the latest, the minimum required
 * and latest versions, and a message; the constructor requires the latest version and a message.
 */
using System;

namespace TELBEZO.Account.Data.Models
{
    public class ProductVersionInfo
    {
        public bool IsLatest { get; set; }
        public ProductVersion MinVersionRequired { get; set; }
        public ProductVersion LatestVersion { get; set; }
        public string Message { get; set; }

        [Obsolete("This constructor is only for serialization")]
        public ProductVersionInfo()
        {
        }

        public ProductVersionInfo(
            bool isLatest, 
            ProductVersion minVersionRequired, 
            ProductVersion latestVersion, 
            string message)
        {
            // MinVersionRequired is not checked and may be null, while latestVersion and a
            // non-blank message must be given.
            if (latestVersion == null)
            {
                throw new ArgumentNullException("latestVersion");
            }
            if (string.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentNullException("message");
            }

            IsLatest = isLatest;
            MinVersionRequired = minVersionRequired;
            LatestVersion = latestVersion;
            Message = message;
        }
    }
}
