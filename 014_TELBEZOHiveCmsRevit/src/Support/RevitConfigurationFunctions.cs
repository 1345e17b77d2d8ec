using System;
using System.IO;

namespace TELBEZO.Revit.Configuration
{
    /// <summary>
    /// The user's Revit configuration: here, making new local copies of central models.
    /// </summary>
    public class RevitConfigurationFunctions
    {
        public RevitConfigurationFunctions(string configurationKey)
        {
        }

        /// <summary>
        /// Copies a central model to a new local file in a folder, named as Revit names local copies
        /// (&lt;model&gt;_&lt;user&gt;.rvt unless a name is given). A local copy that is there already is kept unless overwrite
        /// is set; the message says what was done.
        /// </summary>
        public void CreateNewLocal(string centralModelPath, string localFolder, string openWorksets, bool overwrite, string localFileName,
            out string newLocalFilePath, out string message)
        {
            newLocalFilePath = Path.Combine(localFolder, localFileName ?? Path.GetFileNameWithoutExtension(centralModelPath) + "_" + Environment.UserName + Path.GetExtension(centralModelPath));
            if (File.Exists(newLocalFilePath) && !overwrite)
            {
                message = "The local copy is there already: " + newLocalFilePath;
                return;
            }
            Directory.CreateDirectory(localFolder);
            File.Copy(centralModelPath, newLocalFilePath, true);
            message = "New local copy of " + centralModelPath + " (worksets opened: " + openWorksets + ")";
        }
    }
}
