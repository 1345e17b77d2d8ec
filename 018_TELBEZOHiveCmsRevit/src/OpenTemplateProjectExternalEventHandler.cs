/*
 * An external event handler that opens and activates the template path held in
 * Common.TemplateOpenFile and then empties it. A blank path makes the call do nothing.
 */
using Autodesk.Revit.UI;
using StringResources;
using JetBrains.Annotations;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// An external event hander for opening a template project.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public class OpenTemplateProjectExternalEventHandler : IExternalEventHandler
    {
        /// <inheritdoc/>
        [UsedImplicitly]
        public void Execute(UIApplication app)
        {
            if (!string.IsNullOrWhiteSpace(Common.TemplateOpenFile))
            {
                app.OpenAndActivateDocument(Common.TemplateOpenFile);
                // The path is reset only after the open succeeds, so a failed open leaves it in
                // place for the next raise.
                Common.TemplateOpenFile = string.Empty;
            }
        }

        /// <inheritdoc/>
        [UsedImplicitly]
        public string GetName()
        {
            return StringTable.GetString(612);
        }
    }
}
