using System;
using System.IO;

namespace TELBEZO.PAL.PosterConfig
{
    /// <summary>
    /// Where the PAL programs are installed: the poster stands beside this program.
    /// </summary>
    internal static class PortableService
    {
        internal static string GetInstallerPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        internal static string GetPosterExePath(string installerPath)
        {
            return Path.Combine(installerPath, "TELBEZO.PAL.Poster.exe");
        }
    }
}
