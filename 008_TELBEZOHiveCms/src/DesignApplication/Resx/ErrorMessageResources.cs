using System.Globalization;
using System.Resources;

namespace TELBEZO.Hive.Cms.DesignApplication.Resx
{
    /// <summary>
    /// Error texts of the design-application proxies, read from ErrorMessageResources.resx
    /// (embedded as TELBEZO.Hive.Cms.DesignApplication.Resx.ErrorMessageResources.resources).
    /// </summary>
    internal static class ErrorMessageResources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("TELBEZO.Hive.Cms.DesignApplication.Resx.ErrorMessageResources", typeof(ErrorMessageResources).Assembly);
                }
                return resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string WarningMessage_DynamoIsNotInstalled
        {
            get { return ResourceManager.GetString("WarningMessage_DynamoIsNotInstalled", Culture); }
        }

        internal static string Exception_FailedToLoadRevitDynamoScriptWithName_ArgN
        {
            get { return ResourceManager.GetString("Exception_FailedToLoadRevitDynamoScriptWithName_ArgN", Culture); }
        }
    }
}
