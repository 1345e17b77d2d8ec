using System;
using System.IO;

namespace TELBEZO.Revit.Configuration
{
    /// <summary>
    /// Where Revit looks for add-in manifests (.addin) of a version: per user (%AppData%) and for all users (%ProgramData%).
    /// </summary>
    public static class RevitAddinFolders
    {
        public static string ForCurrentUser(int revitVersion)
            => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk", "Revit", "Addins", revitVersion.ToString());

        public static string ForAllUsers(int revitVersion)
            => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk", "Revit", "Addins", revitVersion.ToString());

        /// <summary>
        /// Whether a manifest of that name is in either folder.
        /// </summary>
        public static bool IsInstalled(int revitVersion, string addinFileName)
            => File.Exists(Path.Combine(ForCurrentUser(revitVersion), addinFileName)) || File.Exists(Path.Combine(ForAllUsers(revitVersion), addinFileName));
    }
}
