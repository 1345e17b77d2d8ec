using Autodesk.Revit.UI;

namespace TELBEZO.HIVE.PAL.Loader
{
    /// <summary>
    /// The PAL add-in of this Revit version, as the startup add-in loads it from LoadUIByRevitVersion/&lt;version&gt;:
    /// it starts and shuts down the PAL add-in (TELBEZO.HIVE.PAL.Revit).
    /// </summary>
    public class App : IExternalApplication
    {
        private readonly IExternalApplication _palAddIn = new TELBEZO.HIVE.PAL.Revit.App();

        public Result OnStartup(UIControlledApplication application) => _palAddIn.OnStartup(application);

        public Result OnShutdown(UIControlledApplication application) => _palAddIn.OnShutdown(application);
    }
}
