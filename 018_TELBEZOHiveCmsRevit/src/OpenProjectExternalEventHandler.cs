/*
 * An external event handler that opens the project described by the shared Common.OpenFileProject
 * request through RevitProjectFileOpener. It takes the UI application from Common, not from the
 * argument it is given. A null request makes the call do nothing.
 */
using Autodesk.Revit.UI;
using TELBEZO.Revit.Configuration;
using StringResources;
using JetBrains.Annotations;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// External Event Handle for Opening Projects.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public class OpenProjectExternalEventHandler : IExternalEventHandler
    {
        /// <inheritdoc/>
        [UsedImplicitly]
        public void Execute(UIApplication app)
        {
            if (Common.OpenFileProject == null)
            {
                return;
            }

            RevitConfigurationFunctions config = new RevitConfigurationFunctions(StringTable.GetString(508));
            RevitProjectFileOpener proj = new RevitProjectFileOpener(Common.GetUiApplication(), config);
            proj.OpenRevitProjectFile(Common.OpenFileProject);

            // The request is cleared only after the open returns. If the opener throws, the
            // request stays set for the next run.
            Common.OpenFileProject = null;
        }

        /// <inheritdoc/>
        [UsedImplicitly]
        public string GetName()
        {
            return StringTable.GetString(584);
        }
    }
}
