/*
 * An AutoCAD extension that, on load, starts a local OWIN web API and announces this AutoCAD
 * session to HIVE CMS through HiveCmsService. The port comes from the AutoCAD process id, so both
 * must be set in Initialize before RegisterWithCms runs, because the registration data carries
 * them. DesignApplication also serves as the "registered" flag. RegisterWithCms fills it once.
 * Closing the last named drawing posts UnRegister and clears it, and AutoCAD quitting also posts
 * UnRegister.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using TELBEZO.Hive.Cms.Acad.AcadCommonUtils;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using Microsoft.Owin.Hosting;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;

namespace TELBEZO.Hive.Cms.Acad
{
    public class Commands : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        #region Private members variables
        internal HiveCmsService CmsService { get; private set; }
        internal DesignApplicationData DesignApplication { get; private set; }
        #endregion

        #region Public members variables
        /// <summary>
        /// Set once in Initialize. Zero until then.
        /// </summary>
        public static int _PortId = 0;
        public static int _ProcessId = 0;
        /// <summary>
        /// Static handle to the instance AutoCAD loaded, assigned first thing in Initialize.
        /// </summary>
        public static Commands ThisApp = default;
        #endregion

        #region Public methods/events
        // Called when the class is loaded and initialised by AutoCAD
        public void Initialize()
        {
            Commands.ThisApp = this;

            // The log file sits beside the plugin assembly and is named Commands.txt. Every line
            // is appended, so it grows across sessions.
            string logFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), nameof(Commands) + ".txt");
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.BeginQuit += Application_BeginQuit;
            Common.LoadDependentAssemblies();
            Common.InitializeVersionInfo();
            AcadTask.SetAcadContext(AcadCommonUtils.AuthKeys.AuthKey_SetAcadContext());

            _ProcessId = Process.GetCurrentProcess().Id;
            // Uses the same helper that HiveCmsService uses to turn the CMS process id into its
            // port, so each process id maps to its own localhost port.
            _PortId = HiveCmsServiceHelper.ProcessToPortConverter(_ProcessId);
            try
            {
                File.AppendAllText(logFile, $"{DateTime.Now} : Commands - WebApp.Starting  Process:{_ProcessId}\r\n");
                // A failure here is only logged. Startup goes on, and registration below still
                // runs with this URL.
                WebApp.Start<WebApiStartup>($"http://localhost:{_PortId}");
                File.AppendAllText(logFile, $"{DateTime.Now} : Commands - WebApp.Started   Process:{_ProcessId} \r\n");
            }
            catch (Exception ex)
            {
                File.AppendAllText(logFile, $"{DateTime.Now} : Commands - WebApp.Failed  Process:{_ProcessId} {ex}\r\n");
            }
            RegisterWithCms();
        }

        // Called when the application is being unloaded
        public void Terminate()
        {
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            Application.DocumentManager.DocumentActivated -= DocumentManager_DocumentActivated;
            Application.DocumentManager.DocumentDestroyed -= DocumentManager_DocumentDestroyed;
            Application.BeginQuit -= Application_BeginQuit;
        }

        //Commands for internal use
        [CommandMethod("HiveVer")]
        public void Hive_StartupVer()
        {
            // Any exception, for instance when there is no current document, is swallowed.
            try { Application.DocumentManager.CurrentDocument.Editor.WriteMessage($"{Common.GetAssemblyTitle()}\r\n"); }
            catch { }
        }
        #endregion

        #region Private methods/events
        /// <summary>
        /// async void: AutoCAD does not wait for the unregister post, and exceptions are caught
        /// inside.
        /// </summary>
        private async void DocumentManager_DocumentDestroyed(object sender, DocumentDestroyedEventArgs e)
        {
            try
            {
                var fileName = e.FileName; // Name of the file (same as Document.Name); 
                bool isActiveDocumentOpen = false;
                foreach (Document doc in Application.DocumentManager)
                {
                    // Skips the drawing being destroyed. Any other named drawing keeps the
                    // registration. With drawings A and B open, closing A finds B and stays
                    // registered. Closing B then finds nothing and unregisters.
                    if (doc.IsNamedDrawing && doc.Name != fileName)
                    {
                        isActiveDocumentOpen = true;
                        break;
                    }
                }
                if (!isActiveDocumentOpen && DesignApplication != null)
                {
                    await CmsService.UnRegisterAsync();
                    // Clearing the flag lets the next activation of a named drawing register
                    // again.
                    DesignApplication = null;
                }
            }
            catch { }
        }

        private void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            //Check if the named file is open else proceed with registration
            if (e.Document != null && e.Document.IsNamedDrawing)
            {
                RegisterWithCms();
            }
        }

        /// <summary>
        /// Because the null check returns early, repeated activations post Register only once until
        /// DocumentDestroyed clears DesignApplication.
        /// </summary>
        private void RegisterWithCms()
        {
            if (DesignApplication != null) return;
            DesignApplication = new DesignApplicationData(DesignApplicationType.AutoCAD, Common.ReleaseYear, _ProcessId, $"http://localhost:{_PortId}");
            if (DesignApplication != null)
            {
                CmsService = new HiveCmsService(DesignApplication);
                // Not awaited, so Initialize and the activation handler return before the post
                // finishes.
                CmsService.RegisterAsync();
            }
        }

        private void Application_BeginQuit(object sender, BeginQuitEventArgs e)
        {
            try
            {
                if (DesignApplication != null)
                {
                    CmsService.UnRegisterAsync();
                }
            }
            catch { }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Event objects that are not Exception instances are ignored.
            if (!(e.ExceptionObject is Exception exp)) return;
            // Rethrows as a new Exception that carries only the message. The original type and
            // stack trace are dropped.
            throw new Exception(exp.Message);
        }

        //https://adndevblog.typepad.com/autocad/2013/07/assembly-load-and-resolve.html
        //https://forums.autodesk.com/t5/net/plug-in-assembly-load-exception/td-p/5199591
        private void LoadAssemblies(string folder)
        {
            // only folder exists
            if (Directory.Exists(folder))
            {
                StringBuilder sb = new StringBuilder();
                // Scans subfolders too. A failed load is recorded and the loop keeps going, so
                // every file gets a try.
                foreach (string dll in Directory.GetFiles(folder, "*.dll", SearchOption.AllDirectories))
                {
                    // Compared in upper case, so a file ending in this name is skipped whatever
                    // its casing.
                    if (dll.ToUpperInvariant().EndsWith("AcForestDotNet2019.dll".ToUpperInvariant())
                       || dll.ToUpperInvariant().EndsWith("AcForestDotNet2019.dll".ToUpperInvariant()))
                        continue;

                    // first handle all .dll file
                    try
                    {
                        Assembly.LoadFrom(dll);
                    }
                    catch (Exception ex)
                    {
                        sb.AppendLine("- " + dll + ": " + ex.Message);
                    }
                }

                // if there are any failures, show it to the user
                if (sb.Length > 0)
                {
                    // All failures are reported together in one exception, one "- path: message"
                    // line each.
                    throw new Exception("one or more assemblies failed to load(kindly check the TELBEZO_Hive_Cms_Acad.log)\r\n" + sb.ToString());
                }
            }
        }

        #endregion
    }
}
