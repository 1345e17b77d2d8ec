using System;
using System.IO;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Routes of the CMS server that the clients format, and the files of the support bundle.
    /// </summary>
    public static class HiveConstants
    {
        /// <summary>
        /// {0}: content id, {1}: attachment id.
        /// </summary>
        public const string GET_CONTENT_ATTACHMENT_URL = "api/v3/content/{0}/attachment/{1}";

        /// <summary>
        /// {0}: content file id.
        /// </summary>
        public const string GET_CONTENT_FILE_URL = "api/v3/content/file/{0}";

        public const string POST_CONTENT_EXPORT_URL = "api/v3/content/export";

        public const string TELBEZO_COMPANY_NAME = "TELBEZO";

        /// <summary>
        /// Name under which the user's sign-in state goes into the support bundle.
        /// </summary>
        public const string AccountFileName = "HiveAccount.json";

        public const string DeveloperLogFileName = "HiveDeveloperLog.txt";

        /// <summary>
        /// The user's stored sign-in state.
        /// </summary>
        public static readonly string Credentials_JSON_File = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO", "HIVE CMS", "credentials.json");

        /// <summary>
        /// The help documents that the About screen opens, in the Documents folder beside the program.
        /// </summary>
        public static readonly string EULA = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documents", "HIVE CMS EULA.pdf");

        public static readonly string ReleaseNotesFullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documents", "HIVE CMS Release Notes.pdf");

        public static readonly string HiveUserGuideFullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documents", "HIVE CMS User Guide.pdf");

        public static readonly string HiveUserGuideVideosConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documents", "HIVE CMS User Guide Videos.html");

        /// <summary>
        /// The characters a property value (e.g. a command macro's name) may hold: any but a backslash, which the
        /// uploader reserves (ContentUploader replaces it in property names).
        /// </summary>
        public const string AllowablePropertyValueCharactersRegex = @"^[^\\]+$";
    }
}
