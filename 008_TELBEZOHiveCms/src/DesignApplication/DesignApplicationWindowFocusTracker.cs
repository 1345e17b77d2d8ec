/*
 * Polls every half second to see which process owns the foreground window, then hides or shows
 * this program's main window to follow the current design application. No check runs until Start
 * is called, and StopTrackingAnyWindow pauses the polling. Each tick runs off the UI thread, so
 * every read or write of the main window goes through the dispatcher.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Interop;
using TELBEZO.Hive.Cms.Features.Cad.Views;
using TELBEZO.Hive.Cms.Network;
using TELBEZO.Hive.Cms.Shared.Contracts;
using static TELBEZO.Hive.Cms.UI.Shared.Constants;
using TELBEZO.Hive.Cms.UI.Shared.Network;
using TELBEZO.Shared.Features.Analytics;

namespace TELBEZO.Hive.Cms.DesignApplication
{
	public class DesignApplicationWindowFocusTracker : IDesignApplicationWindowFocusTracker
	{
		private readonly IDesignApplicationManager _designApplicationManager;
		private readonly ILogger                   _logger;
		private readonly Timer                     _timer;

		public DesignApplicationWindowFocusTracker(ILogger logger, IDesignApplicationManager designApplicationManager)
		{
			_logger    = logger;
			// The timer is created stopped with a 500 ms interval and repeats on every interval
			// until Stop is called.
			_timer     = new Timer(500.0);
			_timer.Elapsed += Timer_Elapsed;
			_designApplicationManager = designApplicationManager;
		}

		public void Start()
		{
			_timer.Start();
		}

		private void Timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// The foreground owner is read once per tick, before the design application is looked
			// up, so every comparison below uses the same id.
			GetWindowThreadProcessId(GetForegroundWindow(), out int windowProcessId);

			_designApplicationManager.GetCurrentDesignApplication().OnSuccess(designApplication =>
			{
				Process process = designApplication.ProcessObject;
				// Visibility is read through Invoke because the Elapsed handler runs on a
				// thread-pool thread rather than the UI thread.
				Visibility mainWindowVisibility = Application.Current.Dispatcher.Invoke(() => Application.Current.MainWindow.Visibility);

				// With no process object the window is hidden whatever has focus, and only a tick
				// that finds a process can show it again.
				if (process == null)
				{
					if (mainWindowVisibility.Equals(Visibility.Visible))
					{
						Application.Current.Dispatcher.Invoke(() =>
						{
							Application.Current.MainWindow.Visibility = Visibility.Hidden;
						});
					}
				}
				else
				{
					if (mainWindowVisibility.Equals(Visibility.Visible))
					{
						// A visible window is hidden whenever a process other than the design
						// application or this program itself owns the foreground window.
						if (windowProcessId != process.Id && windowProcessId != Process.GetCurrentProcess().Id)
						{
							Application.Current.Dispatcher.Invoke(() =>
							{
								Application.Current.MainWindow.Visibility = Visibility.Hidden;
							});
						}
					}
					else if (windowProcessId == process.Id || windowProcessId == Process.GetCurrentProcess().Id)
					{
						// A hidden window is shown again once the design application or this
						// program owns the foreground window.
						Application.Current.Dispatcher.Invoke(() =>
						{
							Application.Current.MainWindow.Visibility = Visibility.Visible;
						});
					}
				}
			});
		}

		/// <summary>
		/// The foreground window handle is passed to GetWindowThreadProcessId, which writes the
		/// owning process id into its out parameter.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		private static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);

		/// <summary>
		/// Stops the focus checks (at sign-out); Start resumes them.
		/// </summary>
		public void StopTrackingAnyWindow()
		{
			// Stopping leaves visibility as it is, so the window keeps whatever state the last
			// tick set.
			_timer.Stop();
		}
	}
}
