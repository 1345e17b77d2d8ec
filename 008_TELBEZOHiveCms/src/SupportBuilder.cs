namespace TELBEZO.Hive.Cms
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.IO.Compression;
	using System.Linq;
	using System.Management;
	using Shared;
	using Shared.Models;
	using Shared.Requests;
	using UI.Shared.Api;
	using Util.FileUtilities;
	using Util.LoggingTools.Log;

	internal static class SupportBuilder
	{
		internal static SubmitSupportRequest BuildBugReport(string errorSubject, string appName, string appVersion, ILogTools logger)
		{
			var request = Build(errorSubject, appName, appVersion, FeedbackType.Bug, logger);
			request.FeedbackNotes += $"{Environment.NewLine}{Environment.NewLine}***THIS WAS AN AUTO GENERATED MESSAGE***";

			return request;
		}
		
		internal static SubmitSupportRequest Build(string subject, string appName, string appVersion,
			FeedbackType? feedbackType, ILogTools logger)
		{
			IEnumerable<FileData> filesForUpload = null;
			var licenseXmlPath = "";
			// attaching specific licensing file if found in C:\ProgramData\Autodesk\ApplicationPlugins
			// local temporary text file
			var fileDataItems = new List<FileData>();
			var softwareCompatibilityResult = AdskApplicationPlugin.GetSoftwareCompatibilityResult();
			if (softwareCompatibilityResult != null)
			{
				var AdskApplicationPluginsDir = string.Join(@"\", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
					Constants.AdskApplicationPluginsFoldername);
				if (Directory.Exists(AdskApplicationPluginsDir))
				{
					if (Directory.EnumerateFiles(AdskApplicationPluginsDir, Constants.HiveLicenseFilename, SearchOption.AllDirectories).FirstOrDefault() is {} found) 
						licenseXmlPath = found;
				}
			}

			var tempLicenseXmlPath = Path.GetTempFileName().Replace(".tmp", ".xml");
			var tempLogPath = Path.GetTempPath();
			if (!string.IsNullOrEmpty(licenseXmlPath) && File.Exists(licenseXmlPath))
			{
				var filedata = new FileData
				{
					FileName = Constants.HiveLicenseFilename,
					FileInfo = new FileInfo(licenseXmlPath)
				};
				fileDataItems.Add(filedata);
			}
			// AUTH: Attempt to generate requesting users .json file (their auth session state))
			var tempAuthFilePath = Path.GetTempPath() + HiveConstants.AccountFileName;
			try
			{
				
				string json = File.ReadAllText(HiveConstants.Credentials_JSON_File);
				File.WriteAllText(tempAuthFilePath, json);

				fileDataItems.Add(new FileData()
				           {
					           FileInfo = new FileInfo(tempAuthFilePath),
					           FileName = HiveConstants.AccountFileName
				           }
				);
			}
			catch (Exception)
			{
				//could not get file.. move on without it.
			}

			// Log files
			var compressedLogsPath = Path.GetTempFileName().Replace(".tmp", ".7z");
			if (LogFilesFactory.CompressLogFiles(compressedLogsPath))
			{
				var filedata = new FileData
				{
					FileName = "HiveLogFiles.7z",
					FileInfo = new FileInfo(compressedLogsPath)
				};
				fileDataItems.Add(filedata);
			}

			#region Bundle Properties

#if AUTOCAD
			var hostApplication = "AutoCAD|FloorPlans";
#elif SOLIDWORKS
			var hostApplication = "SOLIDWORKS";
#else
			var hostApplication = "Revit";
#endif
			
			var threeDigitApplicationVersion = $"{appVersion.Split('.')[0]}.{appVersion.Split('.')[1]}.{appVersion.Split('.')[2]}.0";
			
			var customProperties = new Dictionary<string, string>()
			{
				{ "ApplicationName", appName },
				{ "ApplicationVersion", threeDigitApplicationVersion },
				{
					"ApplicationBuildSemanticVersion",
					Constants.APP_SEMANTIC_VERSION ?? appVersion
				},
				{ "HostApplicationName", hostApplication },
				{"WindowsVersion", Util.WindowsVersionTools.GetWindowsVersion()}
			};
			#endregion

			{
				var logDataFilePath = logger.GetLogFiles().FirstOrDefault()?.FullName;
				if (!string.IsNullOrEmpty(logDataFilePath) && File.Exists(logDataFilePath))
				{
					var logData = new FileInfo(logDataFilePath);

					var fileData = new FileData
					{
						FileInfo = logData,
						FileName = Path.GetFileName(logDataFilePath)
					};
					if (!fileDataItems.Any(x => x.FileInfo == fileData.FileInfo))
						fileDataItems.Add(fileData);
				}
				// the file that is shown in the support form (HiveLogFiles.5.Log)
				// is no longer the latest log file. This logic adds the file currently in use
				// in the support attachment logic to address the issue of the the latest log file
				// not being included in the support request.
				{
					var currentlyInUseLogData = FileSystem2.GetMostRecentFileFromDirectory(logger.LogFileDirectoryPath);
					if (currentlyInUseLogData != null && File.Exists(currentlyInUseLogData.FullName))
					{
						var fileData = new FileData
						{
							FileInfo = currentlyInUseLogData,
							FileName = currentlyInUseLogData.Name
						};
						if (!fileDataItems.Any(x => x.FileInfo.Name == fileData.FileInfo.Name))
							fileDataItems.Add(fileData);
					}
				}
			}

			#region Deeper Log Details for devs

			try
			{
				var text = DevLogItems.GetDevItems();
				var FilePath = $"{Util.FileUtilities.FileTools.GetGuid()}.txt";
				var fileInfo = new FileInfo(Path.Combine(tempLogPath, FilePath));
				if (!string.IsNullOrWhiteSpace(text))
				{
					File.WriteAllText(fileInfo.FullName, text);
					//just need to ensure that it is in the list of files that are sent
					fileDataItems.Add(new FileData()
					           {
						           FileInfo = new FileInfo(fileInfo.FullName),
						           FileName = HiveConstants.DeveloperLogFileName
					           }
					);
				}
			}
			catch
			{
				// yeah, we need to just move on from this
			}

			#endregion

			var renameFile = fileDataItems.FirstOrDefault(x => x.FileInfo.Name.Equals(Constants.HiveLicenseFilename)); 
				
			if (renameFile != null && File.Exists(tempLicenseXmlPath))
			{
				File.Copy(renameFile.FileInfo.FullName, tempLicenseXmlPath, true);
				renameFile.FileInfo = new FileInfo(tempLicenseXmlPath);
			}
			else
				tempLicenseXmlPath = null;

			var legacyUser = Tools.GetLegacyWindowsUserData();

			var summary = $"SUMMARY:\r\n" +
			              $"App Name: {appName}\r\n" +
			              $"App Version: {GetThreeDigitVersion(appVersion)}\r\n" +
			              $"Windows: {Util.WindowsVersionTools.GetWindowsVersion()}\r\n";

			summary += Util.SensitiveDataUtility.SanitizeStringContent($"Windows FQDN: {Tools.GetSystemDomainName()}\r\n");
			summary += $"Legacy Windows User: {legacyUser.DomainName}\\{legacyUser.UserName}\r\n";

			summary += $"CPU: {Tools.GetCurrentCPUSpeed()}\r\n";
			summary += $"RAM: {Tools.GetDisplayableRAMMetrics()}\r\n";

			summary += $"GPU: {Tools.GetSystemGPUInformation()} \r\n";

			filesForUpload = fileDataItems;

			return new SubmitSupportRequest
			{
				Email = Constants.DefaultSupportEmail,
				FeedbackNotes = string.Empty + summary,
				FeedbackType = feedbackType ?? FeedbackType.Bug,
				Timestamp = DateTime.Now.ToString(Constants.EmailDateFormat),
				Subject = subject,
				AppName = appName,
				
				ApplicationVersion = appVersion,
				AttachFileData = filesForUpload?.ToList(),
				CustomProperties = customProperties,
				
				Company = HiveConstants.TELBEZO_COMPANY_NAME
			};
		}

		private static string GetThreeDigitVersion(string version)
		{
			var splitted = version.Split('.');

			return $"{splitted[0]}.{splitted[1]}.{splitted[2]}";
		}
	}
}
