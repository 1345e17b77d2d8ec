/*
 * Runs as a Revit external application that clears its log, makes sure a per-user folder under
 * roaming application data exists, and loads .dll files from it into the process. It loads the
 * shared top folder first, then the subfolder named "Revit" plus the running version. Only then
 * does it build a Startup object and pass it the application and this assembly's folder. That
 * object is kept in a field so OnShutdown can stop the suite.
 */
using Autodesk.Revit.Attributes;
using System;
using System.Reflection;
using System.Text;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using System.Runtime.CompilerServices;
using TELBEZO.RET.ProductStartup;

namespace TELBEZO.RET.SuiteExternalApp
{
    /// <summary>
    /// Revit calls OnStartup when it loads the add-in and OnShutdown when it closes; the Result
    /// from OnStartup is what Revit sees.
    /// </summary>
    public class App : IExternalApplication
    {
        /// <summary>
        /// Set in OnStartup and read in OnShutdown; stays null if the Startup constructor throws.
        /// </summary>
        private Startup m_suiteStartup;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Result OnStartup(UIControlledApplication application)
        {
            //Log / clean log and load previously unloaded assembly names again
            if (File.Exists(Common.GetLogFilePath()))
            {
                File.Delete(Common.GetLogFilePath());
            }

            // Only checks for, and if needed creates, the UnloadDependentAssemblies folder; it
            // loads nothing.
            LogUnloadedAssemblyNames();

            string AppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UnloadDependentAssemblies");
            StringBuilder sb = new StringBuilder();
            // The scan of the top folder is recursive, but it skips the "Revit" version subfolders.
            // In that pass, files whose immediate folder name starts with "1.0.0" are skipped.
            LoadUnloadedRuntimeAssemblies(AppDataPath, sb, true);

            string revitVersionNumber = application.ControlledApplication.VersionNumber;
            // For example a VersionNumber of "2023" gives ...\UnloadDependentAssemblies\Revit2023;
            // if that folder is missing the loader does nothing.
            string revitSpecificAppDataPath = Path.Combine(AppDataPath, "Revit" + revitVersionNumber);
            LoadUnloadedRuntimeAssemblies(revitSpecificAppDataPath, sb);

            string m_suiteRootDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            Result suiteStartupResult = Result.Succeeded;

            // A failure is rethrown as a new Exception whose message is the original's full text,
            // so callers see the base type rather than the original one.
            try
            {
                m_suiteStartup = new Startup(Common.GetSuiteIdentifier());
            }
            catch(Exception e)
            {
                throw new Exception(e.ToString());
            }

            suiteStartupResult = Result.Succeeded;
            try
            {
                // The Result returned here goes straight back to Revit.
                suiteStartupResult = m_suiteStartup.StartTheSuite(application, m_suiteRootDirectory);
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }

            return suiteStartupResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Result OnShutdown(UIControlledApplication application)
        {
            try
            {
                // The null-conditional skips shutdown when the field was never set, and the empty
                // catch swallows any error, so Revit always gets Succeeded.
                m_suiteStartup?.ShutDownTheSuite();
            }
            catch 
            {
            }
            return Result.Succeeded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogUnloadedAssemblyNames()
        {
            string AppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UnloadDependentAssemblies");
            Common.WriteLog($@"LogUnloadedAssemblyNames was called. Will try to print to {AppDataPath}");
            // A creation failure is only logged, so startup goes on and the loader then finds no
            // folder.
            if (!Directory.Exists(AppDataPath))
            {
                Common.WriteLog($@"LogUnloadedAssemblyNames could not find the folder {AppDataPath}");
                try
                {
                    Directory.CreateDirectory(AppDataPath);
                    Common.WriteLog($@"LogUnloadedAssemblyNames successfully created the folder {AppDataPath}");
                }
                catch(Exception ex)
                {
                    Common.WriteLog($@"LogUnloadedAssemblyNames was not able to create the folder {AppDataPath} due to {ex.Message}");
                }
            }
            else
            {
                Common.WriteLog($@"LogUnloadedAssemblyNames found the folder {AppDataPath}");
            }


        }

        /// <summary>
        /// This loads every .dll under the folder and its subfolders, but for the top folder's version
        /// subfolders ("Revit" and a number). A missing folder is a no-op, and each failed load is
        /// only logged, so one bad file never stops the rest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadUnloadedRuntimeAssemblies(string filePath, StringBuilder sb, bool topLevelFolder = false)
        {
            if (Directory.Exists(filePath))
            {
                // AllDirectories takes nested folders at any depth, which is why the top-level
                // pass needs the version filter below.
                foreach (string s in Directory.GetFiles(filePath, "*.dll", SearchOption.AllDirectories))
                {

                    string upperString = s.ToUpperInvariant();

                    if (topLevelFolder)
                    {
                        // For ...\UnloadDependentAssemblies\Revit2022\x\a.dll the first folder is
                        // "Revit2022", whose tail "2022" parses, so the file is skipped. A .dll
                        // directly in the top folder yields an empty name and is kept, and so is
                        // one under "RevitTools", since "Tools" is not a number.
                        string relativeDir = Path.GetDirectoryName(s).Substring(filePath.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                        string firstFolder = relativeDir.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)[0];
                        int revitFolderVersion;
                        if (firstFolder.StartsWith("Revit", StringComparison.InvariantCultureIgnoreCase) && int.TryParse(firstFolder.Substring(5), out revitFolderVersion))
                        {
                            continue;
                        }
                    }

                    // This tests the folder being scanned, not the file, so it applies in the
                    // Revit2020 and Revit2021 version passes, where any path containing COMMUNITY
                    // in any case is skipped.
                    if ((filePath.EndsWith("Revit2020", StringComparison.InvariantCultureIgnoreCase) || filePath.EndsWith("Revit2021", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        if (upperString.Contains("COMMUNITY"))
                        {
                            Common.WriteLog("A43- LoadUnloadedRuntimeAssemblies who is this?");
                            continue;
                        }
                    }

                    // Names ending in BANKER.DLL or ORGANIZER.DLL, in any case, are never loaded
                    // by either pass.
                    if (!upperString.EndsWith("BANKER.DLL") && !upperString.EndsWith("ORGANIZER.DLL"))
                    {
                        try
                        {
                            // In the version pass every remaining file is tried, and a failed
                            // LoadFrom is logged before the loop moves on.
                            if (!topLevelFolder)
                            {
                                Common.WriteLog("A45- LoadUnloadedRuntimeAssemblies: " + s);
                                try
                                {
                                    Assembly.LoadFrom(s);
                                    Common.WriteLog(s + " loaded from loading directory");
                                }
                                catch (Exception eq)
                                {
                                    Common.WriteLog(string.Format("{0} Cannot be loaded from loading directory, {1}. Loading from app folder.", s, eq.Message));
                                }
                            }
                            else if (!Path.GetFileName(Path.GetDirectoryName(s)).StartsWith("1.0.0"))
                            {
                                Common.WriteLog("A45- LoadUnloadedRuntimeAssemblies: " + s);
                                try { Assembly.LoadFrom(s);
                                    Common.WriteLog(s + " loaded from loading  directory");
                                } catch (Exception ee)
                                {
                                    Common.WriteLog(string.Format("{0} Cannot be loaded from loading directory, {1}. Loading from app folder.", s, ee.Message));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Reached only by errors outside the inner catches; the message is
                            // collected in sb rather than the log.
                            sb.AppendLine("build process failed, creating non-buildable list: " + s + " was not an assembly or failed to load: " + ex.Message);
                        }
                    }

                }
            }
        }
    }
}
