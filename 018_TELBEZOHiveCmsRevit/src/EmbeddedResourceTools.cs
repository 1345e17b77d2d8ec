using System;
using System.IO;
using System.Reflection;
using System.Text;
using StringResources;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// Tools for working with embedded resources.
    /// </summary>
    public static class EmbeddedResourceTools
    {
        /// <summary>
        /// Save an embedded resource to file.
        /// </summary>
        /// <param name="resourceName">
        /// Specify the resource name in the executing assembly,
        /// relative to the namespace of this class.
        /// </param>
        /// <param name="saveToFileName">
        /// Specify the location/path to save the resource.
        /// </param>
        /// <returns>
        /// A string detailing the result of the file save.
        /// </returns>
        public static string SaveEmbeddedResourceToFile(string resourceName, string saveToFileName)
        {
            Stream manifestResourceStream = null;
            if (string.IsNullOrWhiteSpace(resourceName))
            {
                throw new ArgumentNullException(StringTable.GetString(358));
            }

            if (string.IsNullOrWhiteSpace(saveToFileName))
            {
                throw new ArgumentNullException(StringTable.GetString(386));
            }

            var save = new StringBuilder();

            try
            {
                // The manifest name is the namespace plus a separator plus resourceName, so the
                // resource must sit under this class's namespace.
                string resourcePath = typeof(EmbeddedResourceTools).Namespace + StringTable.GetString(418) + resourceName;
                // This appends the builder to itself, so the returned text is only saveToFileName.
                save.Append(save);
                save.Append(saveToFileName);

                manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourcePath);
            }
            catch (Exception ex)
            {
                throw new Exception(StringTable.GetString(444) + resourceName + StringTable.GetString(502), ex);
            }

            // A missing resource gives a null stream, and then no file is written while the method
            // still returns normally.
            if (manifestResourceStream != null)
            {
                // The directory is created first because WriteAllBytes does not create missing
                // folders.
                if (!Directory.Exists(Path.GetDirectoryName(saveToFileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(saveToFileName));
                }

                // The buffer size comes from Length, so the stream must be seekable. A single Read
                // may also return fewer bytes than requested.
                var bytes = new byte[manifestResourceStream.Length];
                manifestResourceStream.Read(bytes, 0, bytes.Length);
                File.WriteAllBytes(saveToFileName, bytes);
            }

            return save.ToString();
        }
    }
}
