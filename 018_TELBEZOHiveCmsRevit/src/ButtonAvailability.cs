namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// Represents the availability of the External Application controls.
    /// </summary>
    internal class ButtonAvailability : Autodesk.Revit.UI.IExternalCommandAvailability
    {
        /// <inheritdoc/>
        public bool IsCommandAvailable(Autodesk.Revit.UI.UIApplication app, Autodesk.Revit.DB.CategorySet cats)
        {
            // Every category set is accepted, so the controls stay enabled in any context,
            // including when no document is open.
            return true;
        }
    }
}
