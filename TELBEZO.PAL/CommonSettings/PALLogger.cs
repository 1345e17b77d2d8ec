using System;
using System.IO;

namespace TELBEZO.PAL.CommonSettings
{
    public enum PALLogEventType
    {
        INFORMATION,
        WARNING,
        ERROR
    }

    /// <summary>
    /// Writes PAL events to a daily log file (PAL_yyyyMMdd.log) in a folder: by default the settings' log folder.
    /// </summary>
    public class PALLogger
    {
        private readonly string _folder;

        public PALLogger()
            : this(new ServiceSettings().LogDirectory)
        {
        }

        public PALLogger(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// True when a file can be written in the folder (it is made when missing).
        /// </summary>
        public bool HaveFolderAccess
        {
            get
            {
                try
                {
                    Directory.CreateDirectory(_folder);
                    string probe = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".tmp");
                    File.WriteAllText(probe, string.Empty);
                    File.Delete(probe);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public void Log(PALLogEventType type, string message, Exception exception = null)
        {
            try
            {
                Directory.CreateDirectory(_folder);
                File.AppendAllText(Path.Combine(_folder, "PAL_" + DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    DateTime.Now.ToString("s") + " " + type + " " + message + (exception == null ? string.Empty : " " + exception.Message) + Environment.NewLine);
            }
            catch (Exception)
            {
                // Logging never stops the caller.
            }
        }
    }
}
