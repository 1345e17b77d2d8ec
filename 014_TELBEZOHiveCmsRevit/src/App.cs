/*
 * Runs as a Revit external application that, on startup, creates three external events and
 * subscribes to dialog, failure and save events. It then starts a local OWIN web API on a port
 * derived from the process id and registers this Revit instance with a CMS service under that same
 * URL. While programmatic_addin_interaction is set, dialogs are dismissed automatically, failure
 * texts are gathered into lstWarnings and warnings are deleted. After every document save, the
 * port is probed over TCP, and the web API is started again if nothing answers. On shutdown the
 * registration is withdrawn and the event handlers are detached.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using TELBEZO.Client.Shared;
using TELBEZO.Hive.Cms.Revit.Classes;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Revit.Configuration;
using TELBEZO.Revit.FamilyPreviewGeneratorData;
using TELBEZO.Revit.FamilyUtilsData;
using TELBEZO.Revit.Shared.Tasks;
using TELBEZO.Revit.TypeCatalogData;
using TELBEZO.Util.CommonDialogs;
using Microsoft.Owin.Hosting;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace TELBEZO.Hive.Cms.Revit
{
	#region App
	/// <summary>
	/// Application entry point
	/// </summary>
	[Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual),
	 Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public partial class App : Autodesk.Revit.UI.IExternalApplication
	{
		#region Declaration


		/// <summary>
		/// Set in OnStartup so static code can reach the running instance and its CmsService and
		/// ApplicationData.
		/// </summary>
		internal static App appObject;
		internal HiveCmsService CmsService { get; private set; }
		internal DesignApplicationData ApplicationData { get; private set; }
		/// <summary>
		/// Created in OnStartup; raising one runs its handler later, inside a valid Revit API
		/// context.
		/// </summary>
		internal static ExternalEvent neoBaseTemplateEvent;
		internal static ExternalEvent designBrowserAutomationExternalEvent;
		internal static ExternalEvent dynamoScriptExternalEvent;
		internal static bool addin_successful_load = false;
		/// <summary>
		/// Gates the dialog and failure handlers; while false, Revit shows dialogs and failures to
		/// the user as normal. ErrorHandler resets it to false.
		/// </summary>
		internal static bool programmatic_addin_interaction = false;
		/// <summary>
		/// Computed once from the process id in OnStartup and reused for the web API URL, the
		/// registration data, the TCP probe and the HTTP check.
		/// </summary>
		internal int hostPort;
		#endregion

		#region External Application Methods

		/// <summary>
		/// Shutdown event that occurs when revit user interface shuts down (revit application closes)
		/// </summary>
		/// <param name="application">UIControlled application object</param>
		public Autodesk.Revit.UI.Result OnShutdown(
			Autodesk.Revit.UI.UIControlledApplication application)
		{
			#region Close Web Api

			// The returned task is not awaited, so shutdown goes on without waiting for the
			// unregister call to finish.
			CmsService.UnRegisterAsync();
			#endregion

			//Remove unhandled exception handler
			AppDomain.CurrentDomain.UnhandledException -= ErrorHandler;
			// Detaches the handlers that OnStartup attached.
			application.DialogBoxShowing -= Application_DialogBoxShowing;
			application.ControlledApplication.FailuresProcessing -= ControlledApplication_FailuresProcessing;
			application.ControlledApplication.DocumentSaved -= ControlledApplication_DocumentSaved;

			return Result.Succeeded;
		}

		/// <summary>
		/// Startup event that occurs when revit starts and the ui becomes initialized
		/// </summary>
		/// <param name="application">UIControlled application object</param>
		public Autodesk.Revit.UI.Result OnStartup(UIControlledApplication application)
		{
			appObject = this;

			Common.Initialize(application);

            // GetUIApplication can return null when the reflected field is absent, and that null
            // is passed on as is.
            Common.DartHost(GetUIApplication(application));

			neoBaseTemplateEvent = ExternalEvent.Create(new OpenTemplateProjectExternalEventHandler());
			designBrowserAutomationExternalEvent = ExternalEvent.Create(new OpenProjectExternalEventHandler());
			dynamoScriptExternalEvent = ExternalEvent.Create(new LoadDynamoScriptExternalEventHandler());


			application.DialogBoxShowing += Application_DialogBoxShowing;
			application.ControlledApplication.FailuresProcessing += ControlledApplication_FailuresProcessing;
			application.ControlledApplication.DocumentSaved += ControlledApplication_DocumentSaved;

			// Initialize the RevitTask context on the UI thread
			RevitTask.SetRevitContext("HiveCmsRevitContext", Common.UIApp);

			int currentProcessId = Process.GetCurrentProcess().Id;
			// Deriving the port from the process id gives each Revit process its own port, which
			// the web API and the registration then share.
			hostPort = TELBEZO.Hive.Cms.UI.Shared.HiveCmsServiceHelper.ProcessToPortConverter(currentProcessId);
			try {

				File.AppendAllText(Common.perfLog, $"{DateTime.Now} Starting WebApp. Process ID: {currentProcessId}{Environment.NewLine}");
				WebApp.Start<WebApiStartup>($"http://localhost:{hostPort}");
				File.AppendAllText(Common.perfLog, $"{DateTime.Now} WebApp started. Process ID: {currentProcessId}{Environment.NewLine}");

			} catch (Exception ex) {
				// A start failure is only logged, so startup still succeeds and the registration
				// still advertises this URL.
				File.AppendAllText(Common.perfLog, $"{DateTime.Now} Can't start WebApp. Process ID: {currentProcessId}. Exception message: {ex}{Environment.NewLine}");
			}
 
			// int.Parse throws if Common.GetRevitYear does not return digits, which would abort
			// the rest of startup.
			ApplicationData = new DesignApplicationData(
					DesignApplicationType.Revit,
					int.Parse(Common.GetRevitYear()),
					currentProcessId,
					$"http://localhost:{hostPort}");


			CmsService = new HiveCmsService(ApplicationData);
			// The registration task is discarded, so startup returns at once and any failure in it
			// is not observed here.
			_ = CmsService.RegisterAsync();

			return Result.Succeeded;
		}

		/// <summary>
		/// Calls this process's own web API at /api/dataroom and returns true only for a non-null
		/// JSON result; any exception, including the ten-second timeout, is caught and yields
		/// false.
		/// </summary>
		private async Task<bool> GetDesingDataAsync()
		{
			try
			{
				
				HttpClient Client = new HttpClient()
				{
					BaseAddress = new Uri($"http://localhost:{hostPort}"),
					Timeout = TimeSpan.FromSeconds(10)
				}; 
				DesignApplicationData designApplicationData = await Client.GetJsonAsync<DesignApplicationData>("/api/dataroom");  
				if (designApplicationData == null)
				{
					File.AppendAllText(Common.perfLog, $"{DateTime.Now} GetDesingDataAsync. designApplicationData is null. Process ID: {hostPort}{Environment.NewLine}");
					return false;
				} 
				File.AppendAllText(Common.perfLog, $"{DateTime.Now} GetDesingDataAsync. designApplicationData is not null. Process ID: {hostPort}{Environment.NewLine}");
				return true;
			}
			catch
			{
				File.AppendAllText(Common.perfLog, $"{DateTime.Now} GetDesingDataAsync. designApplicationData is null. Process ID: {hostPort}{Environment.NewLine}");
				return false;
			}
		}

		/// <summary>
		/// Thin wrapper that lets Task.Run in IsWebApiRunning take a method group.
		/// </summary>
		private async Task<bool> IsDesignDataAvailableAsync()
		{
			return await GetDesingDataAsync();
		}

		/// <summary>
		/// Reads the non-public m_uiapplication field of the controlled application by reflection;
		/// returns null if the field is missing, holds null, or the read throws.
		/// </summary>
		private UIApplication GetUIApplication(UIControlledApplication controlledApplication)
		{
			try
			{
				Type type = controlledApplication.GetType();
				System.Reflection.BindingFlags bindingFlags	= System.Reflection.BindingFlags.Instance |
															  System.Reflection.BindingFlags.Public |
															  System.Reflection.BindingFlags.NonPublic |
															  System.Reflection.BindingFlags.GetProperty;

				// fetch all members.
				MemberInfo[] allMembers	= type.GetMembers(bindingFlags);
				// Name of the member variable can change in new version of the Revit API.
				var uiApp = type.InvokeMember("m_uiapplication",
										  System.Reflection.BindingFlags.Instance |
										  System.Reflection.BindingFlags.Public |
										  System.Reflection.BindingFlags.NonPublic |
										  System.Reflection.BindingFlags.GetField,
										  null,
										  controlledApplication,
										  null);
				if (uiApp != null)
					return (UIApplication)uiApp;
			}
			catch
			{
				return null;
			}
			return null;
		#endregion
		}

		#region Application Events

		/// <summary>
		/// Resets the interaction flag, then throws a new exception that carries only the original
		/// message.
		/// </summary>
		private void ErrorHandler(object sender, UnhandledExceptionEventArgs e)
		{
			programmatic_addin_interaction = false;
			Exception ex = e.ExceptionObject as Exception;
			if (ex != null)
				throw new Exception(ex.Message);
		}


		/// <summary>
		/// Suppresses dialogs only during programmatic work: it first tries OverrideResult with -1
		/// and, if that throws, cancels the dialog; a failure of Cancel is swallowed.
		/// </summary>
		private void Application_DialogBoxShowing(object sender, DialogBoxShowingEventArgs e)
		{
			if (programmatic_addin_interaction)
			{
				try
				{
					e.OverrideResult(-1);
				}
				catch (Exception)
				{
					try
					{
						e.Cancel();
					}
					catch (Exception)
					{
						//Do nothing
					}
				}
			}
		}

		/// <summary>
		/// Static and shared across documents; it only grows, because entries are added without
		/// duplicates and nothing here clears it.
		/// </summary>
		internal static List<string> lstWarnings = new List<string>();
		/// <summary>
		/// Collects failure texts only while programmatic_addin_interaction is set; any exception
		/// while reading the failures is swallowed.
		/// </summary>
		private void ControlledApplication_FailuresProcessing(object sender, FailuresProcessingEventArgs e)
		{
			List<string> lstMessages = new List<string>();
			if (programmatic_addin_interaction)
			{
				try
				{
					FailuresAccessor failuresAccessor = e.GetFailuresAccessor();
					IList<FailureMessageAccessor> failures = failuresAccessor.GetFailureMessages();
					string failureSeverity = string.Empty;
					string newWarning = string.Empty;
					if (failures.Count > 0)
					{
						foreach (FailureMessageAccessor failure in failures)
						{
							failureSeverity = string.Empty;
							newWarning = string.Empty;
							switch (failure.GetSeverity())
							{
								case FailureSeverity.Error:
									failureSeverity = "Error: ";
									break;

								case FailureSeverity.Warning:
									failureSeverity = "Warning: ";
									break;

								case FailureSeverity.DocumentCorruption:
									failureSeverity = "Document Corruption: ";
									break;
							}

							// A Warning with text "Wall overlap" becomes "Warning: \n => Wall
							// overlap"; any other severity gets no prefix, and null text becomes
							// "--".
							if (string.IsNullOrWhiteSpace(failureSeverity))
								newWarning = failure.GetDescriptionText() ?? "--";
							else
								newWarning = failureSeverity + "\n => " + (failure.GetDescriptionText() ?? "--");

							// Matching is on the full formatted string, so the same text under two
							// severities is kept twice.
							if (!lstWarnings.Contains(newWarning))
								lstWarnings.Add(newWarning);

							// Removing each warning lets the transaction proceed without a user
							// prompt.
							if (failure.GetSeverity() == FailureSeverity.Warning)
								failuresAccessor.DeleteWarning(failure);
						}
					}
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Uses a save as a periodic moment to check the web API and start it again if the probe
		/// fails.
		/// </summary>
		private void ControlledApplication_DocumentSaved(object sender, DocumentSavedEventArgs e)
		{
			// Check if the Port is open - we can use this to detirmine if the WebAPI is running.
			if (!IsWebApiRunning()) {
				RestartWebApi();
			}
		}

		private void RestartWebApi() {
			try {

				File.AppendAllText(Common.perfLog, $"{DateTime.Now} RestartWebApi. Trying to start WebApp again. Process ID: {hostPort}{Environment.NewLine}");
				WebApp.Start<WebApiStartup>($"http://localhost:{hostPort}");
				File.AppendAllText(Common.perfLog, $"{DateTime.Now} RestartWebApi. Trying to start WebApp again. Process ID: {hostPort}{Environment.NewLine}");

			} catch (Exception exception) {
				File.AppendAllText(Common.perfLog, $"{DateTime.Now} RestartWebApi. WebApp Failed to start again. Process ID: {hostPort}. Exception : {exception}{Environment.NewLine}");
			}
		}

		/// <summary>
		/// Returns true when a TCP connection to hostPort completes within two seconds. A refused
		/// connection makes EndConnect throw, and the catch returns false.
		/// </summary>
		private bool IsWebApiRunning() {
			try {
				File.AppendAllText(Common.perfLog, $"{DateTime.Now} Checking WebApi is still running. Process ID: {hostPort}{Environment.NewLine}");
				using (var Client = new TcpClient())
				{
					var result = Client.BeginConnect(
						"localhost",
						hostPort,
						null,
						null);

					// Waits at most two seconds for the connect to complete.
					var connectedToPort = result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2));
					Client.EndConnect(result);
					File.AppendAllText(Common.perfLog, $"{DateTime.Now} Connected to port:{hostPort}. Connected: {connectedToPort}{Environment.NewLine}");
					// If the port answers but the dataroom call fails, another process may own the
					// port; this is only logged and true is still returned, so no restart happens.
					// The .Result blocks the calling thread, up to the HttpClient timeout.
					if (connectedToPort && !Task.Run<bool>(IsDesignDataAvailableAsync).Result)
						File.AppendAllText(Common.perfLog, $"{DateTime.Now} " + $"Some process is listening on the port {hostPort} .{Environment.NewLine}");
					return connectedToPort;
				}
			} catch {
				File.AppendAllText(Common.perfLog, $"{DateTime.Now} Failed to check for WebApi is Running.{Environment.NewLine}");
				return false;
			}
		}

		#endregion
	}
	#endregion
}
