using System.IO;
using TELBEZO.Hive.Cms.Shared.Constants;

namespace TELBEZO.Hive.Cms.Shared.Providers
{
    /// <summary>Paths of the files HIVE CMS keeps in the user's data folder.</summary>
    public static class ApplicationFilePaths
    {
        public const string AuthorizationFileName = "authorization.json";

        /// <summary>The signed-in user's authorization, handed to the design application add-ins.</summary>
        public static string AuthorizationFilePath => Path.Combine(HiveCmsConstants.HiveCmsUserDataFolderPath, AuthorizationFileName);
    }
}
