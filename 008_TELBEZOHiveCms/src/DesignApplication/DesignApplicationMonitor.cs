using System;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Every 5 seconds removes programs whose process no longer exists; checking begins only after
    /// Start.
    /// </summary>
    public class DesignApplicationMonitor : IDesignApplicationMonitor
    {
        private readonly Timer _timer;
        private readonly ILogger _logger;
        private readonly IDesignApplicationManager _designApplicationManager;

        public DesignApplicationMonitor(ILogger logger, IDesignApplicationManager designApplicationManager)
        {
            _logger = logger;
            _designApplicationManager = designApplicationManager;

            _timer = new Timer(5000);
            // System.Timers.Timer raises Elapsed on a pool thread, so a slow tick can overlap the
            // next one.
            _timer.Elapsed += AvailableDesignApplicationCheckerTimer_Elapsed;
        }

        public void Start()
        {
            _timer.Start();
        }

        private void AvailableDesignApplicationCheckerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Iterates a snapshot, so removing entries inside the loop does not invalidate the
            // enumeration.
            foreach (var designApplication in _designApplicationManager.AvailableDesignApplications.ToList())
            {
                bool isRunning;
                try
                {
                    Process.GetProcessById(designApplication.ProcessId);
                    isRunning = true;
                }
                catch (ArgumentException)
                {
                    isRunning = false;
                }

                if (isRunning)
                    continue;

                // The manager marshals the removal from the bound collection to the WPF UI thread
                // itself (and guards its list of proxies with a lock), so it is called from this
                // timer thread directly; the monitor then needs no WPF application to run.
                _designApplicationManager.Remove(designApplication);
                _logger.LogMessage(designApplication.Type + " " + designApplication.Version + " removed!");
            }
        }

        /// <summary>
        /// Stops the availability checks (at sign-out); Start resumes them.
        /// </summary>
        public void StopPollingForAnyApplication()
        {
            _timer.Stop();
        }
    }
}
