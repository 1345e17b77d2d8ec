/*
 * Holds shared helpers: the suite name passed to Startup, and a log writer that appends
 * timestamped lines to a text file beside the executing assembly and ignores any write error.
 */
using System;
using System.IO;
using System.Reflection;

namespace TELBEZO.RET.SuiteExternalApp
{
    class Common
    {
        internal static string LogFileName = @"TELBEZO.RET.SuiteExternalApp.txt";
        /// <summary>
        /// While false, WriteLog writes nothing, so only the startup delete touches the file.
        /// </summary>
        internal static bool LoggingEnabled = false;        

        internal static string GetSuiteIdentifier()
        {
            return "Northwind Suite of Applications";
        }

        internal static void WriteLog(string message)
        {
            try
            {
                if (LoggingEnabled)
                {
                    System.IO.File.AppendAllText(Common.GetLogFilePath(), DateTime.Now.ToString() + " - " + message + System.Environment.NewLine);
                }
            }
            catch { }
        }


        internal static string GetLogFilePath()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), LogFileName);
        }
    }
}
