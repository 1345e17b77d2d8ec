using System;
using TELBEZO.PAL.CommonSettings;

namespace TELBEZO.PAL.Shared
{
    /// <summary>
    /// The settings service of the organisation: the server set in the service settings (the local service when
    /// it is "(local)").
    /// </summary>
    public static class SettingsService
    {
        public const string LocalServiceUrl = "http://localhost:7080";

        public static string Endpoint
        {
            get
            {
                var server = new ServiceSettings().CurrentSettings.CloudServiceURL;
                return (server ?? LocalServiceUrl).TrimEnd('/');
            }
        }
    }

    public static class ConfigCore
    {
        /// <summary>
        /// The request header that carries a function's key.
        /// </summary>
        public const string FUNCTION_AUTH_KEY_HEADER = "x-functions-key";
    }

    /// <summary>
    /// How an organisation's usage is logged.
    /// </summary>
    public class LogSettingObj
    {
        public Guid OrganizationId { get; set; }

        public string OrganizationName { get; set; }

        public int DaysToKeepFiles { get; set; }

        public bool LogWarnings { get; set; }
    }
}

namespace TELBEZO.PAL.Shared.Projects
{
    /// <summary>
    /// A project folder whose models the organisation logs.
    /// </summary>
    public class QryProjectPathObj
    {
        public string ProjectName { get; set; }

        public string ProjectPath { get; set; }
    }
}
