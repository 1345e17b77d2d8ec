using System;
using TELBEZO.Hive.Cms.Shared.Interfaces;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Util.LoggingTools;

namespace TELBEZO.Hive.Cms
{
	public class Logger : ILogger
	{
		private string _activeUserEmail;
		private LogFrequency _logFrequency;

		private readonly LoggingFunctions _loggingFunctions;

		public Logger() { }

		/// <summary>
		/// The folder, the log frequency, the user email and the cleanup settings are all passed in
		/// here. The parameterless constructor takes none of them.
		/// </summary>
		public void Configure(string logFolderPath, LogFrequency logFrequency, string activeUserEmail, bool deleteOldLogFiles, int deleteLogFileOlderThanNoOfDays)
		{
		}

		public string GetLatestFilePath() => null;

		public void LogMethodStart(string methodName, Type type) { }
		public void LogMethodEnd(string methodName, Type type) { }
		public void LogException(Exception ex, string when) { }
		public void LogInformation(string text) { }
		public void LogWarning(string text) { }
		public void LogError(string text) { }

		/// <summary>
		/// The LogInformation, LogWarning and LogError methods are the type-specific counterparts
		/// of this general overload.
		/// </summary>
		public void Log(string text, LogType type) { }

		public EventLoggingDSFunctions CreateEventLogger() => null;

		private static string GetDefaultLogFolderPath() => null;
		private static string GetLogFilePath(string logFolderPath = null) => null;

		private static void DeleteOldLogFiles(object logFolderPath, int deleteLogFilesAfterNoOfDays) { }
	}
}
