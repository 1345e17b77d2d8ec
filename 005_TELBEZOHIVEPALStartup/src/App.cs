/*
 * Bootstraps a Revit add-in. On startup it finds a shared data folder and, if the folder is
 * missing, moves or copies it from an older location. It then checks that a sync folder and a
 * Startup.txt marker exist. Next it preloads DLLs from the user's roaming startup folder and its
 * per-version subfolder. Finally it creates a version-specific loader application from beside its
 * own assembly and forwards OnStartup to it, keeping the loader so OnShutdown reaches it later.
 * Progress goes to a per-version, per-user log file, and almost every failure is swallowed so
 * Revit always sees success.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace TELBEZO.HIVE.PAL.Startup
{
    public class App : IExternalApplication
    {
        /// <summary>
        /// Applications whose OnStartup completed without throwing. It stays null if startup failed
        /// before the list was created, which is why OnShutdown checks it.
        /// </summary>
        private System.Collections.Generic.List<Autodesk.Revit.UI.IExternalApplication> LoadedApps;
        /// <summary>
        /// Null until the first LogToFile call; from then on it is fixed for the life of this
        /// instance.
        /// </summary>
        private string logFilePath;
        /// <summary>
        /// Empty until OnStartup reads it from Revit. Any log path built while it is empty would
        /// have no version in its name.
        /// </summary>
        private string RevitVersion; // Store Revit version

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public App()
        {
            RevitVersion = string.Empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GetProductFolderName()
        {
            // Module folder name that GetCommonAppDataFolder appends under its fixed parent
            // subfolder.
            return "TELBEZO.HIVE.PAL.Startup2026";
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0081:Trivial call is now unused", Justification = "Used in injected HIVE")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1822:Mark members as static", Justification = "Used in injected HIVE")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetCommonAppDataFolder()
        {
            string appDataFolder = string.Empty;
            string module = GetProductFolderName();

            // Attempt 1: Get folder from the path of Env.SpecialFolder.CommonDocuments and append "TELBEZO\ModuleName"
            appDataFolder = 
                  Path.Combine(
                  Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments)), "TELBEZO\\" + module);

            // The preferred location is under the parent of the common-documents folder. Only when
            // it is absent does the code try a migration from CommonApplicationData and then
            // creation. Each call repeats these checks.
            if (!Directory.Exists(appDataFolder))
            {
                // Attempt 2: Get commonappdata from the runtime environment and append "TELBEZO\ModuleName"
                string commonAppData =
                            Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TELBEZO\\" + module);
                
                // If the old path exists, move it to the new location
                if (Directory.Exists(commonAppData))
                {
                    // Directory.Move fails if, for example, the two paths are on different volumes
                    // or access is denied. The copy fallback leaves the old folder in place.
                    try
                    {
                        Directory.Move(commonAppData, appDataFolder);
                    }
                    catch
                    {
                        try
                        {
                            // If move failed (permissions or network), try copy instead
                            DirectoryCopy(commonAppData, appDataFolder, true);
                        }
                        catch { }
                    }
                }

                // If new path does not exist, try create new folder
                if (!Directory.Exists(appDataFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(appDataFolder);
                    }
                    catch
                    {
                        // If creation fails, callers get the temp folder and build their subpaths,
                        // such as Startup or the log folder, under it.
                        appDataFolder = Path.GetTempPath();
                    }
                }

            }

            return appDataFolder;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0081:Trivial call is now unused", Justification = "Used in injected HIVE")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1822:Mark members as static", Justification = "Used in injected HIVE")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetTELBEZOAppDataFolder()
        {
            string appDataFolder = string.Empty;

            // Attempt 1: Get folder from the path of Env.SpecialFolder.CommonDocuments and append "TELBEZO\Startup_PAL"
            appDataFolder =
                   Path.Combine(
                   Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments)), "TELBEZO\\Startup_PAL");

            // Same migrate, create and temp-fallback steps as GetCommonAppDataFolder, but with the
            // fixed Startup_PAL name instead of the module name.
            if (!Directory.Exists(appDataFolder))
            {
                // Attempt 2: Get commonappdata from the runtime environment and append "TELBEZO\Startup_PAL"
                string commonAppData =
                            Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TELBEZO\\Startup_PAL");

                // If the old path exists, move it to the new location
                if (Directory.Exists(commonAppData))
                {
                    try
                    {
                        Directory.Move(commonAppData, appDataFolder);
                    }
                    catch
                    {
                        try
                        {
                            // If move failed (permissions or network), try copy instead
                            DirectoryCopy(commonAppData, appDataFolder, true);
                        }
                        catch { }
                    }
                }

                // If new path does not exist, try create new folder
                if (!Directory.Exists(appDataFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(appDataFolder);
                    }
                    catch
                    {
                        appDataFolder = Path.GetTempPath();
                    }
                }

            }

            return appDataFolder;
        }

        // Helper method for copying directories
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static private void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Copies files and, when asked, subfolders recursively. Any exception ends the copy at
            // that level silently, so a partial copy can be left behind.
            try
            {
                DirectoryInfo dir = new DirectoryInfo(sourceDirName);

                if (!dir.Exists)
                {
                    throw new DirectoryNotFoundException(
                        "Source directory does not exist or could not be found: "
                        + dir.FullName);
                }

                DirectoryInfo[] dirs = dir.GetDirectories();

                // CreateDirectory does nothing if the target already exists.
                Directory.CreateDirectory(destDirName);

                // Get all the files
                FileInfo[] files = dir.GetFiles();

                foreach (FileInfo file in files)
                {
                    string tempPath = Path.Combine(destDirName, file.Name);
                    // CopyTo without overwrite throws if the file already exists. The catch then
                    // stops this level, and any remaining files and subfolders are not copied.
                    file.CopyTo(tempPath);
                }

                // Perform the same steps for subdirectories
                if (copySubDirs)
                {
                    foreach (DirectoryInfo subdir in dirs)
                    {
                        string tempPath = Path.Combine(destDirName, subdir.Name);
                        // Each subfolder is copied into a same-named folder under the destination,
                        // with the same recursion flag.
                        DirectoryCopy(subdir.FullName, tempPath, copySubDirs);
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LogToFile(string message, bool reset = false)
        {
            try
            {
                // The path is fixed on the first call. Example: Revit "2026" gives "PAL_Startup
                // Log 2026 - <user>.txt" under <common folder>\TELBEZO.
                if (logFilePath == null)
                {
                    // Nothing here creates this folder. If it does not exist, the append below
                    // fails and the message is dropped by the inner catch.
                    string telbezoAppDataFolder = Path.Combine(GetCommonAppDataFolder(), "TELBEZO");
                    logFilePath =
                    Path.Combine(
                        telbezoAppDataFolder,
                        "PAL_Startup Log " + RevitVersion +
                        " - " + Environment.UserName + ".txt");
                }

                // A reset deletes the previous session's log, so the file starts fresh. Only the
                // first OnStartup call passes true.
                if (reset && File.Exists(logFilePath))
                {
                    try
                    {
                        File.Delete(logFilePath);
                    }
                    catch
                    {
                    }
                }

                try
                {
                    // Each call opens, appends to and closes the file, so one line is written per
                    // message.
                    File.AppendAllText(logFilePath, message + Environment.NewLine);
                }
                catch
                {
                }
            }
            catch
            {
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Autodesk.Revit.UI.Result OnStartup(Autodesk.Revit.UI.UIControlledApplication application)
        {
            try
            {
                // Capture RevitVersion FIRST
                RevitVersion = application.ControlledApplication.VersionNumber;
                // This first log call fixes logFilePath, so it must come after RevitVersion is set
                // for the file name to include the version.
                LogToFile("PAL_Startup Log " + RevitVersion + " Started PAL_Startup", true);

                // A missing Startup folder ends startup early but still returns Succeeded, so
                // Revit reports no error.
                string currentStartupFolder = Path.Combine(GetCommonAppDataFolder(), "Startup");
                if (!Directory.Exists(currentStartupFolder))
                {
                    LogToFile(currentStartupFolder + " ACC sync folder is missing");
                    return Result.Succeeded;
                }

                // Only the existence of Startup.txt is checked; its contents are not read here.
                string telbezoStartupFile = Path.Combine(GetTELBEZOAppDataFolder(), "Startup.txt");
                if (!File.Exists(telbezoStartupFile))
                {
                    LogToFile("Required file " + telbezoStartupFile + " is missing");
                    return Result.Succeeded;
                }

                // Path to DLL target files
                string currentStartupLocal =
                      Path.Combine(
                      Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO\\PAL\\Startup");

                // Load assemblies from the user startup folder
                StringBuilder sb = new StringBuilder();
                // Only the folder's own DLLs; the Revit<version> subfolders are left to the call
                // below for the running version.
                CopyFiles(currentStartupLocal, sb, true);

                // Example: version "2026" gives %AppData%\TELBEZO\PAL\Startup\Revit2026.
                string currentStartupLocalRevit =
                      Path.Combine(
                      currentStartupLocal, "Revit" + RevitVersion);

                // Load assemblies from the current Revit version folder
                CopyFiles(currentStartupLocalRevit, sb, false);
                // CopyFiles loads the DLLs into the process rather than copying them. Load errors
                // go into sb and do not stop startup.
                LogToFile("Copied files to local app data");

                // The loader path is resolved relative to this assembly's own folder, not the
                // roaming folders loaded above.
                string executingAssemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // Load target void
                string revitVersion = application.ControlledApplication.VersionNumber;
                // The loader comes from a per-version folder next to this assembly, e.g.
                // LoadUIByRevitVersion/2026/TELBEZO.HIVE.PAL.Loader.dll.
                string path2target_void =
                    Path.Combine(executingAssemblyDir, "LoadUIByRevitVersion/" + revitVersion + "/TELBEZO.HIVE.PAL.Loader.dll");
                LogToFile("Starting by loading target void: " + path2target_void);

                // CreateInstanceFrom loads the assembly at that path and runs the named type's
                // parameterless constructor. If the file is missing, the type is absent or the
                // cast fails, an exception is thrown and the catch below handles it.
                IExternalApplication target_void = (IExternalApplication)System.Activator.CreateInstanceFrom(path2target_void, "TELBEZO.HIVE.PAL.Loader.App").Unwrap();

                LogToFile("LoadUIByRevitVersion client void");

                // Created lazily here, so it stays null when an earlier step throws or returns.
                if (LoadedApps == null)
                {
                    LoadedApps = new List<Autodesk.Revit.UI.IExternalApplication>();
                }

                //Run the target void
                LogToFile("Starting void Startup");
                // The loader's result is only logged; this method returns Succeeded whatever it
                // is.
                Result target_Result = target_void.OnStartup(application);
                LogToFile("Void responded with:" + target_Result.ToString());
                // The loader is added only after its OnStartup returns without throwing, so
                // OnShutdown forwards only to loaders that started.
                LoadedApps.Add(target_void);

            }
            catch (Exception eeeor)
            {
                // Every failure above ends up here and is logged. Startup still completes with
                // Succeeded.
                LogToFile("Error while loading void: " + eeeor.Message + " Stack: " + eeeor.StackTrace);
            }

            LogToFile("App startup completed");
            return Result.Succeeded;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Autodesk.Revit.UI.Result OnShutdown(Autodesk.Revit.UI.UIControlledApplication application)
        {
            LogToFile("Application shutdown");

            // Execute all loaded voids OnShutdown
            if (LoadedApps != null)
            {
                // Shutdown is forwarded in load order, using the same UIControlledApplication
                // Revit passes in.
                foreach (IExternalApplication loadedApp in LoadedApps)
                {
                    loadedApp.OnShutdown(application);
                }
            }
            LogToFile("Void OnShutdown completed");

            return Result.Succeeded;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CopyFiles(string folderPath, System.Text.StringBuilder errors, bool Recurse_should_be_false)
        {
            if (Directory.Exists(folderPath))
            {
                // With true only the folder's own DLLs are found; with false every subfolder is
                // searched as well. For example, true on the Startup folder skips
                // Startup\Revit2026\a.dll, but false on Revit2026 finds Revit2026\x\b.dll.
                string[] dllFiles = Directory.GetFiles(folderPath, "*.dll", Recurse_should_be_false ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories);
                foreach (string dllFile in dllFiles)
                {
                    // The match is case-insensitive and on the path's end, so names such as
                    // MyPalShared.dll are skipped as well as PalShared.dll.
                    if (dllFile.ToUpperInvariant().EndsWith("XMLLOGGING.DLL") || dllFile.ToUpperInvariant().EndsWith("PALSHARED.DLL"))
                    {
                        continue;
                    }
                    else
                    {
                        try
                        {
                            // Recursive mode loads every DLL found. Top-level mode skips a DLL
                            // when the folder holding it has a name starting with the given
                            // prefix.
                            if (!Recurse_should_be_false)
                            {
                                Assembly.LoadFrom(dllFile);
                            }
                            else
                            if (Path.GetFileName(Path.GetDirectoryName(dllFile)).StartsWith("TELBEZO4Revit"))
                            {
                                // Skip - These don't load
                            }
                            else
                            {
                                Assembly.LoadFrom(dllFile);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing DLL only adds a line to errors, and the loop goes on to
                            // the next file.
                            errors.AppendLine("Error loading assembly from " + dllFile + ": " + ex.Message);
                        }
                    }
                }
            }
        }
    }
}
