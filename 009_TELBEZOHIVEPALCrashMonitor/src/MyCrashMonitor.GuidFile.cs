using System;
using System.IO;

namespace TELBEZO.HIVE.PAL.CrashMonitor
{
    internal partial class MyCrashMonitor
    {
        /// <summary>
        /// True when the session GUID file is in %ProgramData%\TELBEZO, where Read_GuidFile reads it.
        /// </summary>
        private bool GuidFileExists(string filename)
        {
            return File.Exists(Path.Combine(Environment.ExpandEnvironmentVariables("%ProgramData%\\TELBEZO"), filename));
        }
    }
}
