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

        /// <summary>
        /// The local path of the content's file; with a destination path the file is copied there
        /// and that path returned.
        /// </summary>
        Task<string> GetContentAbsolutePathAsync(Content content, string destinationFilePath = null);

        /// <summary>
        /// Where the program keeps the file of the given version (0: the first file) once fetched.
        /// </summary>
        string GetContentInternalPath(Content content, int version);

        /// <summary>
        /// The file's own path when it exists on this machine, otherwise its internal path.
        /// </summary>
        string GetLocalContentAbsolutePath(Content content, int version);
    }
}
