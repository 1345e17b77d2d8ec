using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TELBEZO.Hive.Cms.Shared.Interfaces;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Util.LoggingTools;

namespace TELBEZO.Hive.Cms
{
	public class Logger : ILogger
	{
		private static readonly object SyncRoot = new object();
		private static string _currentLogFilePath;

		private string _activeUserEmail;
		private LogFrequency _logFrequency;
		private string _logFolderPath;

		private readonly LoggingFunctions _loggingFunctions;

		public Logger() { }

		/// <summary>
		/// The file that the program's loggers are writing to (the default folder's until a logger
		/// is configured).
		/// </summary>
		public static string CurrentLogFilePath
		{
			get
			{
				lock (SyncRoot)
				{
					return _currentLogFilePath ?? (_currentLogFilePath = GetLogFilePath());
				}
			}
		}

		/// <summary>
		/// The folder, the log frequency, the user email and the cleanup settings are all passed in
		/// here. The parameterless constructor takes none of them.
		/// </summary>
		public void Configure(string logFolderPath, LogFrequency logFrequency, string activeUserEmail, bool deleteOldLogFiles, int deleteLogFileOlderThanNoOfDays)
		{
			_logFolderPath = string.IsNullOrEmpty(logFolderPath) ? GetDefaultLogFolderPath() : logFolderPath;
			_logFrequency = logFrequency;
			_activeUserEmail = activeUserEmail;

			Directory.CreateDirectory(_logFolderPath);
			lock (SyncRoot)
			{
				_currentLogFilePath = GetLogFilePath(_logFolderPath, _logFrequency);
			}

			if (deleteOldLogFiles)
			{
				DeleteOldLogFiles(_logFolderPath, deleteLogFileOlderThanNoOfDays);
			}
		}

		public string GetLatestFilePath()
		{
			var folder = _logFolderPath ?? GetDefaultLogFolderPath();
			if (!Directory.Exists(folder))
			{
				return null;
			}

			return new DirectoryInfo(folder).GetFiles("*.log")
				.OrderByDescending(f => f.LastWriteTimeUtc)
				.FirstOrDefault()?.FullName;
		}

		public void LogMethodStart(string methodName, Type type) => Write("DEBUG", $"{type?.Name}.{methodName} started");
		public void LogMethodEnd(string methodName, Type type) => Write("DEBUG", $"{type?.Name}.{methodName} ended");
		public void LogException(Exception ex, string when) => Write("ERROR", $"{when}: {ex}");
		public void LogInformation(string text) => Write("INFO", text);
		public void LogWarning(string text) => Write("WARNING", text);
		public void LogError(string text) => Write("ERROR", text);

		/// <summary>
		/// The LogInformation, LogWarning and LogError methods are the type-specific counterparts
		/// of this general overload.
		/// </summary>
		public void Log(string text, LogType type) => Write(type.ToString().ToUpperInvariant(), text);

		public void LogDebug(string text, bool writeToTrace = true) => Write("DEBUG", text, writeToTrace);
		public void LogMessage(string text) => Write("INFO", text);
		public void LogException(Exception ex, bool writeToTrace) => Write("ERROR", ex?.ToString(), writeToTrace);

		public void Write(LogEventType type, string message = null, Exception exception = null)
		{
			Write(type.ToString().ToUpperInvariant(), exception == null ? message : $"{message} {exception}");
		}

		/// <summary>
		/// A numbered-level line, as the feedback and start-up code write them.
		/// </summary>
		public void WriteLine(TELBEZO.Util.DebugTools.LoggingLevel level, string text) => Write(level.ToString().ToUpperInvariant(), text);

		/// <summary>
		/// The same line, written without a logger (the start writes it before one is made) to the current log file.
		/// </summary>
		public static void WriteLine(TELBEZO.Util.DebugTools.LoggingLevel level, object value) => WriteToFile(CurrentLogFilePath, level.ToString().ToUpperInvariant(), null, Convert.ToString(value), true);

		/// <summary>
		/// Any object, written as its text (anonymous objects show their members).
		/// </summary>
		public static void Debug(object value) => WriteToFile(CurrentLogFilePath, "DEBUG", null, Convert.ToString(value), true);

		/// <summary>
		/// Any object, written as its text at INFO level to the current log file.
		/// </summary>
		public static void Info(object value) => WriteToFile(CurrentLogFilePath, "INFO", null, Convert.ToString(value), true);

		/// <summary>
		/// A copy of the current log file in memory, read while the file stays open for writing.
		/// </summary>
		public static Stream GetLogToStream()
		{
			var stream = new MemoryStream();
			var path = CurrentLogFilePath;
			if (File.Exists(path))
			{
				lock (SyncRoot)
				{
					using (var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						file.CopyTo(stream);
					}
				}
			}

			stream.Position = 0;
			return stream;
		}

		public EventLoggingDSFunctions CreateEventLogger() => new EventLoggingDSFunctions();

		/// <summary>
		/// One for the whole session (all loggers share it), so the event log window shows what any of them wrote.
		/// </summary>
		public EventLoggingDSFunctions LogWriter => SessionLog;

		private static readonly EventLoggingDSFunctions SessionLog = new EventLoggingDSFunctions();

		private void Write(string level, string text, bool writeToTrace = true)
		{
			var path = _logFolderPath == null ? CurrentLogFilePath : GetLogFilePath(_logFolderPath, _logFrequency);
			WriteToFile(path, level, _activeUserEmail, text, writeToTrace);
		}

		private static void WriteToFile(string path, string level, string user, string text, bool writeToTrace)
		{
			var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}]{(string.IsNullOrEmpty(user) ? "" : " " + user)} {text}";
			// The session log keeps the information, warning and error lines (not the debug ones); loggers on
			// several threads add to it one at a time, and a failure there never fails the logging.
			if (level == "INFO" || level == "INFORMATION" || level == "WARNING" || level == "ERROR")
			{
				lock (SessionLog)
				{
					Try.IgnoreError(() => SessionLog.AddEvent(level == "ERROR" ? SeverityLevel.Error : level == "WARNING" ? SeverityLevel.Warning : SeverityLevel.Information, text));
				}
			}

			if (writeToTrace)
			{
				Trace.WriteLine(line);
			}

			lock (SyncRoot)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.AppendAllText(path, line + Environment.NewLine);
			}
		}

		private static string GetDefaultLogFolderPath() => Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TELBEZO", "HIVE CMS", "Logs");

		private static string GetLogFilePath(string logFolderPath = null) => GetLogFilePath(logFolderPath, null);

		/// <summary>
		/// One file per period of the frequency: HiveCms_yyyyMMdd.log (daily, the default),
		/// HiveCms_yyyyMMddHH.log (hourly), HiveCms_yyyy-Www.log (weekly), HiveCms_yyyyMM.log (monthly).
		/// </summary>
		private static string GetLogFilePath(string logFolderPath, LogFrequency? logFrequency)
		{
			var now = DateTime.Now;
			string stamp;
			switch (logFrequency?.ToString())
			{
				case "Hourly":
					stamp = now.ToString("yyyyMMddHH");
					break;
				case "Weekly":
					var week = System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(now, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
					stamp = $"{now:yyyy}-W{week:00}";
					break;
				case "Monthly":
					stamp = now.ToString("yyyyMM");
					break;
				default:
					stamp = now.ToString("yyyyMMdd");
					break;
			}

			return Path.Combine(logFolderPath ?? GetDefaultLogFolderPath(), $"HiveCms_{stamp}.log");
		}

		private static void DeleteOldLogFiles(object logFolderPath, int deleteLogFilesAfterNoOfDays)
		{
			var folder = logFolderPath as string;
			if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
			{
				return;
			}

			var limit = DateTime.Now.AddDays(-deleteLogFilesAfterNoOfDays);
			foreach (var file in new DirectoryInfo(folder).GetFiles("*.log").Where(f => f.LastWriteTime < limit))
			{
				try
				{
					file.Delete();
				}
				catch (IOException)
				{
					// A file still open elsewhere stays until the next cleanup.
				}
			}
		}
	}
}
