using System.IO;

namespace TELBEZO.Hive.Cms.Shared.Operations
{
    /// <summary>File operations that do not throw.</summary>
    public static class FileActions
    {
        /// <summary>
        /// The text of a file; ActionSuccessful is false (and FileContent null) when it is missing
        /// or cannot be read.
        /// </summary>
        public static FileContentResult TryGetFileContent(string filePath)
        {
            try
            {
                return !string.IsNullOrEmpty(filePath) && File.Exists(filePath)
                    ? FileContentResult.Success(File.ReadAllText(filePath))
                    : FileContentResult.Failure;
            }
            catch (IOException)
            {
                return FileContentResult.Failure;
            }
            catch (System.UnauthorizedAccessException)
            {
                return FileContentResult.Failure;
            }
        }
    }

    /// <summary>
    /// The outcome of FileActions.TryGetFileContent: whether the file was read, and its text.
    /// </summary>
    public class FileContentResult
    {
        /// <summary>A file that was not read.</summary>
        public static readonly FileContentResult Failure = new FileContentResult(false, null);

        private FileContentResult(bool actionSuccessful, string fileContent)
        {
            ActionSuccessful = actionSuccessful;
            FileContent = fileContent;
        }

        /// <summary>A file that was read, with its text.</summary>
        public static FileContentResult Success(string fileContent)
        {
            return new FileContentResult(true, fileContent);
        }

        public bool ActionSuccessful { get; }

        /// <summary>The file's text; null when ActionSuccessful is false.</summary>
        public string FileContent { get; }
    }
}
