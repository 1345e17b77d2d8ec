using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Gives a local path for a content file, such as a cached copy.
    /// </summary>
    public interface IContentFileProvider
    {
        Task<string> GetContentFilePathAsync(ContentFile contentFile);

        /// <summary>
        /// The bool reports the source of the path alongside the path itself.
        /// </summary>
        Task<Tuple<string, bool>> GetContentFilePathAndSourceAsync(ContentFile contentFile);
    }
}
