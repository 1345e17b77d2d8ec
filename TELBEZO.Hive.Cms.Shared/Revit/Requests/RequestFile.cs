using System.IO;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Shared.Revit.Requests
{
    /// <summary>
    /// A file on disk that goes with an upsert request (Revit or AutoCAD): its full path, and its content
    /// opened for reading when the request is sent.
    /// </summary>
    public class RequestFile
    {
        /// <summary>
        /// The path and name of the file.
        /// </summary>
        public string FullFileName { get; set; }

        public RequestFile()
        {
        }

        public RequestFile(string fullFileName)
        {
            FullFileName = fullFileName;
        }

        /// <summary>
        /// Opens the file for reading, shared with other readers; the caller disposes the stream.
        /// </summary>
        public Task<Stream> OpenReadStream()
        {
            return Task.FromResult<Stream>(new FileStream(FullFileName, FileMode.Open, FileAccess.Read, FileShare.Read));
        }
    }
}
