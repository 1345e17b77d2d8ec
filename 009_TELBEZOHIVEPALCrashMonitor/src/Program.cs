/*
 * Starts a per-user, single-instance crash watch for one of four host service types, then blocks
 * until the watched process ends. Main reads a journal path and a service type from the command
 * line, copies the shared service settings into the static Common fields, and tries to take the
 * named mutex for that service type. Only when the mutex is free does it call RunApp, which polls
 * a MyCrashMonitor until the process is gone. Every mutex that was taken is released in the
 * finally block, even after an exception.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using static System.Net.Mime.MediaTypeNames;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Threading;
using Application = System.Windows.Forms.Application;
using Resources = TELBEZO.HIVE.PAL.CrashMonitor.Properties.Resources;
using Settings = TELBEZO.HIVE.PAL.CrashMonitor.Properties.Settings;
using TELBEZO.PAL.CommonSettings;
using TELBEZO.PAL.Shared;
using Newtonsoft.Json;
using static TELBEZO.PAL.Shared.Common;
using System.Diagnostics.PerformanceData;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;

namespace TELBEZO.HIVE.PAL.CrashMonitor
{
    internal static class Program
    {
        /// <summary>
        /// Holds the monitor created in RunApp for as long as the polling loop runs; it still
        /// points at that instance after disposal.
        /// </summary>
        private static object m_Monitor;
        /// <summary>
        /// Each of the four mutexes guards one service type, so a second launch for the same type
        /// and user exits at once.
        /// </summary>
        private static Mutex m_Mutex2021Cloud;
        private static Mutex m_Mutex2018Cloud;
        private static Mutex m_Mutex2019Cloud;
        private static Mutex m_Mutex2020Cloud;
        /// <summary>
        /// Set from the service-type argument before RunApp reads it for the monitor.
        /// </summary>
        public static string Version { get; set; }

        [STAThread]
        private static void Main(string[] args)
        {
            string journalFolder = default(string), serviceType = default(string);
            bool  holds2021Mutex = default(bool), holds2018Mutex = default(bool), holds2020Mutex = default(bool), holds2019Mutex = default(bool);

            // The user name is appended to the mutex name, so separate Windows users each get
            // their own instance; false means creating the mutex does not take ownership.
            m_Mutex2021Cloud = new Mutex(false, "CrashMonitor.Mutex2021Cloud." + Environment.UserName);
            m_Mutex2019Cloud = new Mutex(false, "CrashMonitor.Mutex2019Cloud." + Environment.UserName);
            m_Mutex2018Cloud = new Mutex(false, "CrashMonitor.Mutex2018Cloud." + Environment.UserName);
            m_Mutex2020Cloud = new Mutex(false, "CrashMonitor.Mutex2020Cloud." + Environment.UserName);
            journalFolder = string.Empty;
            serviceType = string.Empty;
            // The arguments are the journal path first and the service type second; with fewer
            // than two, Main returns before taking any mutex.
            if (args.Length < 2)
            {
                return;
            }
            journalFolder = args[0];
            serviceType = args[1];
            if (string.IsNullOrWhiteSpace(journalFolder))
            {
                return;
            }
            Version = serviceType;

            try
            {
                TELBEZO.PAL.CommonSettings.ServiceSettings serviceSettings = new TELBEZO.PAL.CommonSettings.ServiceSettings();
                Common.QueueFolder = serviceSettings.CurrentSettings.QueuePath;
                Common.LogFolder = serviceSettings.CurrentSettings.LoggingPath;
                Common.HostName = serviceSettings.CurrentSettings.HostName;
                Common.LocalServiceVer = serviceSettings.CurrentSettings.LocalServiceVer;
                Common.CloudServiceURL = serviceSettings.CurrentSettings.CloudServiceURL;
                Common.LogFolderActual = serviceSettings.GetActualFolder(serviceSettings.CurrentSettings.LoggingPath);
                Common.BehindFirewallCompanyId = TELBEZO.PAL.CommonSettings.ServiceSettings.COMPANY_ID_BEHIND_FIREWALL;
                Common.PostMode = serviceSettings.CurrentSettings.PostMode;
                Common.LogDays = serviceSettings.CurrentSettings.DeleteLogFilesOlderThanDays;
                // The match ignores case, so a queue path such as "D:\Cloud\Queue" lowercases to
                // "d:\cloud\queue" and selects roaming AppData; any other path uses local AppData.
                if (serviceSettings.CurrentSettings.QueuePath.ToString().ToLower().Contains("cloud"))
                {
                    Common.CloudQueueFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), TELBEZO.PAL.CommonSettings.ServiceSettings.QUEUE_FOLDER, TELBEZO.PAL.CommonSettings.ServiceSettings.CLOUD_QUEUE_FOLDER);
                }
                else
                {
                    Common.CloudQueueFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), TELBEZO.PAL.CommonSettings.ServiceSettings.QUEUE_FOLDER, TELBEZO.PAL.CommonSettings.ServiceSettings.CLOUD_QUEUE_FOLDER);
                }
                // The first argument is reduced to its parent directory; "C:\a\b\journal.txt"
                // becomes "C:\a\b".
                journalFolder = Path.GetDirectoryName(journalFolder);
                Common.JournalFolder = journalFolder;
                // When the service type matches none of the four constants, no mutex is taken and
                // Main ends after loading settings.
                if (serviceType == TELBEZO.PAL.CommonSettings.ServiceSettings.CLOUD_SERVER_HOST_WINDOWS_SVC)
                {
                    // WaitOne(0) does not wait: it returns false at once if another process holds
                    // the mutex, and that launch then does nothing.
                    if (m_Mutex2019Cloud.WaitOne(0))
                    {
                        holds2019Mutex = true;
                        RunApp(serviceType, "TELBEZO.CS.Cloud.Posting.exe");
                    }
                }
                else if (serviceType == TELBEZO.PAL.CommonSettings.ServiceSettings.LEGACY_HOST_WINDOWS_SVC)
                {
                    if (m_Mutex2020Cloud.WaitOne(0))
                    {
                        holds2020Mutex = true;
                        RunApp(serviceType, "TELBEZO.CS.Cloud.Posting.exe");
                    }
                }
                else if (serviceType == TELBEZO.PAL.CommonSettings.ServiceSettings.KPI_SERVICE_HOST_WINDOWS_SVC)
                {
                    if (m_Mutex2021Cloud.WaitOne(0))
                    {
                        holds2021Mutex = true;
                        RunApp(serviceType, "TELBEZO.CS.Cloud.Posting.exe");
                    }
                }
                else if (serviceType == TELBEZO.PAL.CommonSettings.ServiceSettings.LOCAL_POSTING_HOST_WINDOWS_SVC)
                {
                    if (m_Mutex2018Cloud.WaitOne(0))
                    {
                        holds2018Mutex = true;
                        RunApp(serviceType, "TELBEZO.CS.Cloud.Posting.exe");
                    }
                }
            }
            catch
            {

            }
            finally
            {
                // Release happens on the same thread that called WaitOne, which ReleaseMutex
                // requires; the flags make sure only a mutex actually acquired is released.
                if (holds2021Mutex)
                {
                    m_Mutex2021Cloud.ReleaseMutex();
                    m_Mutex2021Cloud.Dispose();
                }

                if (holds2018Mutex)
                {
                    m_Mutex2018Cloud.ReleaseMutex();
                    m_Mutex2018Cloud.Dispose();
                }

                if (holds2019Mutex)
                {
                    m_Mutex2019Cloud.ReleaseMutex();
                    m_Mutex2019Cloud.Dispose();
                }

                if (holds2020Mutex)
                {
                    m_Mutex2020Cloud.ReleaseMutex();
                    m_Mutex2020Cloud.Dispose();
                }
            }
        }

        /// <summary>
        /// Receives PropertyChanged events from the monitor created in RunApp; its body takes no
        /// action, so those events have no effect here.
        /// </summary>
        private static void Monitor_PropertyChanged(object sender, object e)
        {
        }

        /// <summary>
        /// Watches the CrashWatch folder while Revit runs; the posting program named by postSvc is not part of this build.
        /// </summary>
        private static void RunApp(object jpath, object postSvc)
        {
            // Cloud mode is passed only when PostMode equals "MODE CLOUD" exactly, including case.
            using (var monitor = new MyCrashMonitor(Version, Common.PostMode == "MODE CLOUD"))
            {
                m_Monitor = monitor;
                monitor.PropertyChanged += Monitor_PropertyChanged;
                // The loop checks once a second, so the monitor is disposed within about a second
                // after IsRevitProcessRunning returns false. RunApp then returns and Main releases
                // its mutex.
                while (monitor.IsRevitProcessRunning())
                {
                    Thread.Sleep(1000);
                }
            }
        }
    }
}
