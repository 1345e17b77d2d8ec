using System.Diagnostics;

namespace TELBEZO.Util.DebugTools
{
    public static class ProductInformation
    {
        /// <summary>
        /// The version of the installed product that an assembly belongs to: the product version of its file.
        /// </summary>
        public static string GetInstalledTELBEZOProductVersion(string assemblyPath)
        {
            return FileVersionInfo.GetVersionInfo(assemblyPath).ProductVersion;
        }
    }
}
