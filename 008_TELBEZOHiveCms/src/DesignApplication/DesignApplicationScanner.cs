/*
 * Finds running Revit and AutoCAD processes and registers each one with the injected manager as a
 * design application. For each it records the executable's directory, product version, a
 * folder-derived architecture name, the authorization file content and selected loaded modules.
 * ScanAsync is the entry point: it returns at once if the manager already holds any applications,
 * otherwise it runs the Revit scan and then the AutoCAD scan, each in its own try block so an
 * exception in one is logged and the other still runs. Both scans take each process through the
 * same steps: read the main module path, check the file name, read version info, add the
 * application through AddAsync, attach the authorization text, add a program wrapper, then collect
 * matching modules. The manager's SyncLock and DesignApplications collection are the state this
 * class shares with other code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.Shared.Operations;
using System.Diagnostics;
using System.Linq;
using TELBEZO.Analytics.Shared;
using TELBEZO.Hive.Cms.DataOperations;
using TELBEZO.Hive.Cms.Shared.Constants;
using TELBEZO.Hive.Cms.Shared.Providers;
using TELBEZO.Util.LoggingTools;
using TELBEZO.Util.DebugTools;
using TELBEZO.Hive.Cms.Shared.Identifiers;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Services;
using TELBEZO.Hive.Cms.UI.Shared.Services.DesignServices;
using TELBEZO.Hive.Cms.UI.Shared.ViewModels;
using TELBEZO.Hive.Cms.UI.Shared.ViewModels.Factories;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Keeps no scan results of its own; everything found goes into the manager, so a second
    /// ScanAsync after any application was added only logs and returns.
    /// </summary>
    public class DesignApplicationScanner : IDesignApplicationScanner
    {
        /// <summary>
        /// Receives progress messages, skip warnings and the exceptions caught in ScanAsync.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Store for discovered applications; its SyncLock guards the emptiness check and its
        /// DesignApplications count decides whether a scan runs.
        /// </summary>
        private readonly IDesignApplicationManager _designApplicationManager;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DesignApplicationScanner(ILogger logger, IDesignApplicationManager designApplicationManager)
        {
            _logger = logger;
            _designApplicationManager = designApplicationManager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ScanAsync()
        {
            // The lock covers only the count check; the scans run after it is released, since
            // await cannot appear inside a lock block.
            lock (_designApplicationManager.SyncLock)
            {
                // A previous scan that found no processes leaves the count at zero, so a later
                // call scans again.
                if (_designApplicationManager.DesignApplications.Count > 0)
                {
                    _logger.Write(LogEventType.Information, message: "Design applications have already been retrieved.");
                    return;
                }
            }

            // An exception thrown anywhere in the Revit loop ends the scan of the remaining Revit
            // processes, but the AutoCAD scan below still runs.
            try
            {
                await ScanRevitInstancesAsync();
            }
            catch (Exception exception)
            {
                _logger.Write(LogEventType.Error, message: "Unable to retrieve a Revit application.", exception: exception);
            }

            try
            {
                // Runs after the Revit scan finishes, whatever its outcome.
                await ScanRevitAndAcadInstancesAsync();
            }
            catch (Exception exception)
            {
                _logger.Write(LogEventType.Error, message: "Unable to retrieve an AutoCAD application.", exception: exception);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task ScanRevitInstancesAsync()
        {
            // Starts as the search name and is overwritten by each process's own name in the loop,
            // so the closing log uses the last process's name.
            var processName = "Revit";

            _logger.Write(LogEventType.Information, message: $"Retrieving the {processName} design application(s)...");

            // The name is given without an extension; when nothing matches, the array is empty,
            // the loop is skipped, and only the warning and the closing count are logged.
            var processes = Process.GetProcessesByName(processName);

            if (processes.Length == 0)
                _logger.Write(LogEventType.Warning, message: $"Unable to retrieve any {processName} process from the task manager.");
            else _logger.Write(LogEventType.Information, message: $"Found {processes.Length} {processName} process(s) from the task manager.");

            foreach (var process in processes)
            {
                // ProcessName carries no extension, so "Revit" here makes the expected file name
                // below "Revit.exe".
                processName = process.ProcessName;

                _logger.Write(LogEventType.Information, message: $"Processing {processName} with the PID {process.Id}...");

                // The executable's path comes from the process's main module: StartInfo only
                // describes processes started from here, so for a running Revit its FileName is
                // empty.
                var filePath = process.MainModule.FileName;
                _logger.Write(LogEventType.Information, message: $"Process MainModule.FileName = {filePath}");

                // For example, "C:\Program Files\Autodesk\Revit 2019\Revit.exe" gives
                // "Revit.exe". The check below is ordinal and case-sensitive, so "REVIT.EXE" would
                // be skipped.
                var filename = Path.GetFileName(filePath);

                if (!string.Equals(filename, $"{processName}.exe"))
                {
                    _logger.Write(LogEventType.Warning, message: $"Skipping {processName} because the Process.MainModule.FileName is not equal to \"{processName}.exe\".");
                    continue;
                }

                // Removing the file name leaves the folder with its trailing separator, e.g.
                // "C:\Program Files\Autodesk\Revit 2019\Revit.exe" becomes "C:\Program
                // Files\Autodesk\Revit 2019\".
                var directory = filePath.Replace(filename, "");
                // The product version parts, not the file version parts, fill Major, Minor, Build
                // and Revision.
                var version = FileVersionInfo.GetVersionInfo(filePath);
                var versionMajor = version.ProductMajorPart;
                var versionMinor = version.ProductMinorPart;
                var buildNumber = version.ProductBuildPart;
                var revisionNumber = version.ProductPrivatePart;
                // Architecture is just the Name of the DirectoryInfo that GetParent returns for
                // the directory string; nothing checks what that folder name is.
                var architecture = Directory.GetParent(directory).Name;

                _logger.Write(LogEventType.Information, message: $"Retrieved the version information for the process {processName} with the PID {process.Id}.");

                // AddAsync hands back an object whose Data the following lines keep filling in.
                var designApplication = await _designApplicationManager.AddAsync(new DesignApplicationData
                {
                    Type = DesignApplicationType.Revit,
                    ProcessId = process.Id,
                    Version = new VersionData
                    {
                        Major = versionMajor,
                        Minor = versionMinor,
                        Build = buildNumber,
                        Revision = revisionNumber
                    },
                    Architecture = architecture,
                    Directory = directory

                });

                // The authorization file is read again for every process; when the read does not
                // succeed, Authorization is set to null rather than left unset.
                var authorization = FileActions.TryGetFileContent(ApplicationFilePaths.AuthorizationFilePath);
                designApplication.Data.Authorization = authorization.ActionSuccessful ? authorization.FileContent : null;
                // ForProgram receives the same Data object after Authorization has been assigned.
                _designApplicationManager.Add(DesignApplication.ForProgram(designApplication.Data, _logger));

                // Example: a product major part of 2016 selects the Revit2016 mode and export
                // items; 2019, or any other value including ones below 2016, takes the else
                // branch.
                if (versionMajor.Equals(2016))
                {
                    designApplication.Data.FamilyPreviewExportMode = FamilyPreviewExportMode.Revit2016;
                    designApplication.Data.ExportFormatItems.AddRange(ExportFormatViewModelFactory.ExportFormatItemsForRevit2016);
                }
                else
                {
                    designApplication.Data.FamilyPreviewExportMode = FamilyPreviewExportMode.Revit2017AndUp;
                    designApplication.Data.ExportFormatItems.AddRange(ExportFormatViewModelFactory.ExportFormatItemsForRevit2017AndUp);
                }

                // Each loaded module name is lower-cased and tested for containing any of these
                // lower-cased names, so matching ignores case.
                var moduleNames = new List<string>
                {
                   "RevitApi.dll",
                   "RevitUI.dll",
                   "RevitAPIUI.dll",
                };

                _logger.Write(LogEventType.Information, message: $"Retrieving modules for process {processName} with the PID {process.Id}...");

                // Any stops at the first matching name, so each loaded module is added at most
                // once even if several names match it.
                foreach (var module in process.Modules.Cast<ProcessModule>().Where(module => moduleNames.Any(moduleName => module.ModuleName.ToLower().Contains(moduleName.ToLower()))))
                {
                    _logger.Write(LogEventType.Information, message: $"Retrieving the path for the module {module.ModuleName} for the process {processName} with the PID {process.Id}.");

                    _logger.Write(LogEventType.Information, message: $"Retrieving the version for the module {module.ModuleName} for the process {processName} with the PID {process.Id}.");

                    var moduleVersion = module.FileVersionInfo;

                    // Each version part is an int turned into text and parsed back, which yields
                    // the same value.
                    designApplication.AddModule(new DesignApplicationModuleData
                    {
                        Name = module.ModuleName,
                        Path = module.FileName,
                        Version = new VersionData
                        {
                            Major = int.Parse(moduleVersion.ProductMajorPart.ToString()),
                            Minor = int.Parse(moduleVersion.ProductMinorPart.ToString()),
                            Build = int.Parse(moduleVersion.ProductBuildPart.ToString()),
                            Revision = int.Parse(moduleVersion.ProductPrivatePart.ToString())
                        }
                    });
                }

                // Only the Revit scan calls this, and it does so after the modules have been
                // attached.
                designApplication.LoadFamilyTemplates();

                // The count comes from this application's Data.Modules, so it reflects only the
                // modules added for this process.
                _logger.Write(LogEventType.Information, message: $"Retrieved {designApplication.Data.Modules.Count} modules for the process {processName} with the PID {process.Id}.");
            }

            // The number logged is the manager's total, not just the applications this method
            // added.
            _logger.Write(LogEventType.Information, message: $"Retrieved {_designApplicationManager.DesignApplications.Count} {processName} design application(s).");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task ScanRevitAndAcadInstancesAsync()
        {
            // Plays the same role as in the Revit scan and is likewise overwritten by each
            // process's name in the loop.
            var processName = "acad";

            _logger.Write(LogEventType.Information, message: $"Retrieving the {processName} design application(s)...");

            // The Replace calls strip a ".exe" or ".EXE" suffix; "acad" has none, so "acad" is
            // searched as is.
            var processes = Process.GetProcessesByName(processName.Replace(".exe", "").Replace(".EXE", ""));

            if (processes.Length == 0)
                _logger.Write(LogEventType.Warning, message: $"Unable to retrieve any {processName} process from the task manager.");
            else _logger.Write(LogEventType.Information, message: $"Found {processes.Length} {processName} process(s) from the task manager.");

            foreach (var process in processes)
            {
                // For a process named "acad", the expected file name below becomes "acad.exe",
                // compared ordinally.
                processName = process.ProcessName;

                _logger.Write(LogEventType.Information, message: $"Processing {processName} with the PID {process.Id}...");

                // The executable's path comes from the process's main module: StartInfo only
                // describes processes started from here, so for a running AutoCAD its FileName is
                // empty.
                var filePath = process.MainModule.FileName;
                _logger.Write(LogEventType.Information, message: $"Process MainModule.FileName = {filePath}");

                var filename = Path.GetFileName(filePath);

                if (!string.Equals(filename, $"{processName}.exe"))
                {
                    _logger.Write(LogEventType.Warning, message: $"Skipping {processName} because the Process.MainModule.FileName is not equal to \"{processName}.exe\".");
                    continue;
                }

                // Same derivation as for Revit: the file name is removed from the full path to
                // leave the folder.
                var directory = filePath.Replace(filename, "");
                var version = FileVersionInfo.GetVersionInfo(filePath);
                var versionMajor = version.ProductMajorPart;
                var versionMinor = version.ProductMinorPart;
                var buildNumber = version.ProductBuildPart;
                var revisionNumber = version.ProductPrivatePart;
                // Taken from the folder name GetParent returns, exactly as in the Revit scan.
                var architecture = Directory.GetParent(directory).Name;

                _logger.Write(LogEventType.Information, message: $"Retrieved the version information for the process {processName} with the PID {process.Id}.");

                // Identical to the Revit registration except for the AutoCAD type; no export mode
                // or export items are set afterwards on this path.
                var designApplication = await _designApplicationManager.AddAsync(new DesignApplicationData
                {
                    Type = DesignApplicationType.AutoCAD,
                    ProcessId = process.Id,
                    Version = new VersionData
                    {
                        Major = versionMajor,
                        Minor = versionMinor,
                        Build = buildNumber,
                        Revision = revisionNumber
                    },
                    Architecture = architecture,
                    Directory = directory
                });

                // The same authorization file path is used as for Revit processes.
                var authorization = FileActions.TryGetFileContent(ApplicationFilePaths.AuthorizationFilePath);
                designApplication.Data.Authorization = authorization.ActionSuccessful ? authorization.FileContent : null;
                // As for Revit, the program wrapper is built after Authorization has been
                // assigned.
                _designApplicationManager.Add(DesignApplication.ForProgram(designApplication.Data, _logger));

                // Loaded modules are matched against this list with the same lower-cased substring
                // test used for Revit.
                var moduleNames = new List<string>
                {
                   "XXX"
                };

                _logger.Write(LogEventType.Information, message: $"Retrieving modules for process {processName} with the PID {process.Id}...");

                foreach (var module in process.Modules.Cast<ProcessModule>().Where(module => moduleNames.Any(moduleName => module.ModuleName.ToLower().Contains(moduleName.ToLower()))))
                {

                    _logger.Write(LogEventType.Information, message: $"Retrieving the path for the module {module.ModuleName} for the process {processName} with the PID {process.Id}.");

                    _logger.Write(LogEventType.Information, message: $"Retrieving the version for the module {module.ModuleName} for the process {processName} with the PID {process.Id}.");

                    var moduleVersion = module.FileVersionInfo;

                    designApplication.AddModule(new DesignApplicationModuleData
                    {
                        Name = module.ModuleName,
                        Path = module.FileName,
                        Version = new VersionData
                        {
                            Major = int.Parse(moduleVersion.ProductMajorPart.ToString()),
                            Minor = int.Parse(moduleVersion.ProductMinorPart.ToString()),
                            Build = int.Parse(moduleVersion.ProductBuildPart.ToString()),
                            Revision = int.Parse(moduleVersion.ProductPrivatePart.ToString())
                        }
                    });
                }

                // No family templates are loaded for AutoCAD; only the module count is logged.
                _logger.Write(LogEventType.Information, message: $"Retrieved {designApplication.Data.Modules.Count} modules for the process {processName} with the PID {process.Id}.");
            }

            // Like the Revit total, this counts every application in the manager, including any
            // Revit ones added earlier.
            _logger.Write(LogEventType.Information, message: $"Retrieved {_designApplicationManager.DesignApplications.Count} {processName} design application(s).");
        }
    }
}
