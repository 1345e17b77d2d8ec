using TELBEZO.Hive.Cms.UI.Shared;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// The CAD platform of the AutoCAD-family program the current user runs, which decides the
    /// form of the command requests sent to it.
    /// </summary>
    public static class Interaction
    {
        public const string AutoCadPlatform = "AutoCAD";

        public const string BricsCadPlatform = "BricsCAD";

        /// <summary>
        /// BricsCAD's process name, without ".exe".
        /// </summary>
        public const string BricsCadProcessName = "bricscad";

        /// <summary>
        /// "BricsCAD" when the current user runs BricsCAD and no AutoCAD, else "AutoCAD". Read from
        /// the running processes on each call.
        /// </summary>
        public static string CadPlatform
        {
            get
            {
                return HiveCmsServiceHelper.FindUserProcessId(BricsCadProcessName) > 0
                    && HiveCmsServiceHelper.FindUserProcessId(Network.Routing.AcadProcessName) <= 0
                    ? BricsCadPlatform
                    : AutoCadPlatform;
            }
        }
    }
}
