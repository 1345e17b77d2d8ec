// Opening a downloaded file in the program the user's shell has for its type: the attachments of a content are
// written to a temporary file and opened from there.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Writes the file into a new folder under %TEMP%\HiveCms, named by name with the extension, and opens it
        /// with the user's default program for that extension. Returns the path written.
        /// </summary>
        internal static async Task<string> OpenFileInUserDefault(byte[] file, string name, string extension)
        {
            var folder = Path.Combine(Path.GetTempPath(), "HiveCms", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var filePath = Path.Combine(folder, string.IsNullOrEmpty(extension) ? name : Path.ChangeExtension(name, extension));

            using (var target = File.Create(filePath))
            {
                await target.WriteAsync(file, 0, file.Length);
            }

            Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true })?.Dispose();
            return filePath;
        }
    }
}
