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
    /// Writes PAL events to a daily log file (PAL_yyyyMMdd.log) in a folder: by default the settings' log folder. A
    /// program's logger names its file after the program (&lt;name&gt;_&lt;version&gt;_yyyyMMdd.log).
    /// </summary>
    public class PALLogger
    {
        private readonly string _folder;
        private readonly string _prefix = "PAL";

        public PALLogger()
            : this(new ServiceSettings().LogDirectory)
        {
        }

        public PALLogger(string folder)
        {
            _folder = folder;
        }

        public PALLogger(string folder, string name, int version, bool isDebugOn)
            : this(folder)
        {
            _prefix = name + "_" + version;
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
                File.AppendAllText(Path.Combine(_folder, _prefix + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    DateTime.Now.ToString("s") + " " + type + " " + message + (exception == null ? string.Empty : " " + exception.Message) + Environment.NewLine);
            }
            catch (Exception)
            {
                // Logging never stops the caller.
            }
        }

        /// <summary>
        /// Logs a message of a program: an error, or information (a session's own events are marked so).
        /// </summary>
        public void AddToLog(string message, bool isError = false, bool sessionRelated = false)
        {
            Log(isError ? PALLogEventType.ERROR : PALLogEventType.INFORMATION, (sessionRelated ? "[session] " : string.Empty) + message);
        }
    }
}
