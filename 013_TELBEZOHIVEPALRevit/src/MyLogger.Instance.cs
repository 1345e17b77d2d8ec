using TELBEZO.PAL.CommonSettings;

namespace TELBEZO.HIVE.PAL.Revit
{
    static partial class MyLogger
    {
        /// <summary>
        /// The add-in's logger (the same one under each of its names).
        /// </summary>
        public static PALLogger GetInstance() => PALLogger;

        public static PALLogger PAL_Logger => PALLogger;
    }
}
