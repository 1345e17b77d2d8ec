/*
 * A Revit external application that, at startup, checks the organisation subscription from the
 * licence over the web. Only if that check passes does it load settings, record Revit version
 * details, capture the UIApplication, subscribe to application events and start an analytics
 * session. The document event handlers then send counts, view names and timestamps to the
 * session-record writers, mostly for non-family documents that dataService reports as central.
 * Fields such as isDocCurrentlyOpening, docOpeningTime and lastPrintedSheetNumberList carry state
 * from one event to the next. When evenCanRun is false, both OnStartup and OnShutdown return
 * Succeeded without doing anything else.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using TELBEZO.Analytics.Client;
using TELBEZO.Analytics.Shared;
using TELBEZO.PAL.CommonSettings;
using TELBEZO.PAL.Shared;
using TELBEZO.Products.Data;
using TELBEZO.Util.CommonDialogs;
using TELBEZO.Util.DebugTools;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace TELBEZO.HIVE.PAL.Revit
{
	public partial class App : IExternalApplication, INotifyPropertyChanged
	{
		/// <summary>
		/// Set to the running instance at the top of OnStartup, before the licence check, so it is
		/// assigned even when the add-in ends up disabled.
		/// </summary>
		internal static App myapp;
		private IAppAnalyticsClient analyticsClient;
		/// <summary>
		/// Gate for the whole add-in: it stays false when the licence format is invalid or the
		/// subscription request returns false, and OnShutdown skips all cleanup in that case.
		/// </summary>
		internal bool evenCanRun;
		internal string cachedOrgId;
		internal bool cachedWorksharingEnabled;
		private DateTimeOffset currDate;
		internal static RevitWindowHandle revitWindowHandle;

		private static RequestHandler myRequestHandler;
		/// <summary>
		/// Set only for project documents in DocumentOpening; isDocCurrentlyOpening stays true from
		/// DocumentOpening until DocumentOpened.
		/// </summary>
		private DateTime docOpeningTime;
		private bool isDocCurrentlyOpening;
		private bool isDocCurrentlyClosing;
		private string lastClosedLocalFilePath;
		private string lastClosedCentralFilePath;
		private bool myAskUserBehaviorCentral;
		private IRevitDataService dataService;
		private readonly bool isRevit64Bit;
		private Dictionary<string, DateTime> dictTimingEvents;
		private static Dictionary<Guid, string> docGuidCentralPath;
		private int sheetPrintCount;
		/// <summary>
		/// Filled with one sheet number or view name per printed view in DocumentPrinting, after
		/// ResetPrintingSheetListNameInstance has run for that print.
		/// </summary>
		private List<string> lastPrintedSheetNumberList;
		private List<string> documentsOpenList;
		private List<string> documentsCloseList;
		private DateTime printingSheetListStart;

		private Dictionary<Guid, EventIdAndTime> dictSubTxnCanceledGuidFailEvent;
		private Dictionary<Guid, EventIdAndTime> dictSubTxnFailedGuidFailEvent;
		private Dictionary<Guid, EventIdAndTime> dictSubTxnOccuredGuidFailEvent;
		private Dictionary<Guid, Dictionary<string, int>> dictSubTxnGuidFailNames;

		private Dictionary<Guid, List<MyElementInfo>> dictSubTxnRollbackGuidElements;
		private Dictionary<Guid, List<MyElementInfo>> dictEleSubTxnCommitted;
		private Dictionary<Guid, List<MyElementInfo>> dictEleSubTxnRolledBack;

		private static bool copyFamFlag;

		private static Dictionary<Guid, string> dictGuidDocumentTitles;
		private static Dictionary<Guid, string> administratorGuidTitles;
		private string assemblyPath;

		private RevitCommandId resetNotificationsPostCmdId;
		private List<MyItem> exportableViewItems;
		private List<MyItem> applyItems;
		private List<MyPair> annotationEmptyViewTypes;
		private List<MyPair> annotationTagsNameMismatches;
		private List<MyPair> sheetsViewsNotShown;
		private int happyDays;
		private List<MyPair> revisionmewNotAdded;
		private string proxyServerUser;
		private string proxyServerPassword;
		private string upManFilePath;
		private string origDefaultDocLocation;
		private LogDocSessionExpandedObj lastRecordedDocSession;
		private Dictionary<Guid, LogDocSessionExpandedObj> exportDocSessionRecords;
		private Dictionary<string, Guid> hashToGuid;
		private List<LogViewTypeObj> logTypeToPrint;
		private Dictionary<Guid, MyPair> dictGuidInactiveDesignOptions;
		private List<LogWarningObj> listLogWarningObj;
		private List<WarningHashObj> listLogWarningHashObj;
		private List<LogAddInObj> logAddInObjects;
		private string assemblyPathParent;
		private ObservableCollection<LogLinkObj> logLinkObjsObCollection;
		private List<MyVport> modelVportImageViews;
		private string currentJsonDocHashKey;
		private string currentDefaultDocAuth;

		/// <summary>
		/// These static accessors only wrap their backing fields, and NoInlining keeps each get and
		/// set a real method call.
		/// </summary>
		internal static Dictionary<Guid, string> DocGuidCentralPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return docGuidCentralPath; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { docGuidCentralPath = value; }
		}

		internal static bool CopyFamFlag
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return copyFamFlag; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { copyFamFlag = value; }
		}

		internal static Dictionary<Guid, string> DictGuidDocumentTitles
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return dictGuidDocumentTitles; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { dictGuidDocumentTitles = value; }
		}

		internal static Dictionary<Guid, string> AdministratorGuidTitles
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return administratorGuidTitles; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { administratorGuidTitles = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Result OnShutdown(UIControlledApplication application)
		{
			// Startup did not subscribe to any events or start analytics in this case, so there is
			// nothing to undo.
			if (!evenCanRun)
			{
				return Result.Succeeded;
			}

			// The ANSI file session is closed only when the session count returned for this
			// application's name is zero.
			if (Common.GetNumberAnsiFileSessionsApplicationRevit(Common.GetAnsiFileSessionApplicationName()) == 0)
			{
				SessionLog.CloseANSIFileSession(currDate, false);
			}

			UnsubscribeFromAllEvents(application);

			if (myRequestHandler != null)
				myRequestHandler = null;
			// Any failure in ending the analytics session is swallowed so that shutdown still
			// reports Succeeded.
			try
			{
				this.analyticsClient.EndSession();
			}
			catch
			{

			}
			return Result.Succeeded;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Result OnStartup(UIControlledApplication application)
		{
			MyLogger.GetInstance().AddToLog(Resources.TraceOnStartupRevit, false, false);

			myapp = this;

			LicenseInfo licInfo = new LicenseInfo();

			if (licInfo.IsValidFormat)
			{
				string orgId = licInfo.CurrentLicense.OrganizationId;
				MyLogger.GetInstance().AddToLog("orgId: " + orgId + "", false, false);
				// Task.Run moves the async web check off Revit's synchronisation context, so
				// blocking on .Result here cannot deadlock on the awaited continuation; startup
				// waits until the request finishes.
				if (Task.Run(async () => await CheckSubscriptionWebRequest(orgId)).Result)
				{
					MyLogger.GetInstance().AddToLog("Subscription exists and is valid and enabled!", false, false);
					this.evenCanRun = true;
				}
				else
				{
					MyLogger.GetInstance().AddToLog("Subscription does not exist or is invalid and/or disabled!", false, false);
					this.evenCanRun = false;
				}
			}

			else
			{
				MyLogger.GetInstance().AddToLog("Subscription does not exist or is invalid!", false, true);
			}

			// Returning Succeeded rather than Failed lets Revit load normally while the add-in
			// stays inert, with no events and no analytics.
			if (this.evenCanRun == false)
			{
				return Result.Succeeded;
			}

			currDate = Common.GetPalDateTimeOffset(DateTime.Now);

			dataService = new RevitDataService();

			CopyFamFlag = false;


			Common.ReadAppSettingsFromDataBase();
			Common.UIControlledApplication = application;

			Common.RevitVersion = application.ControlledApplication.VersionNumber;
			Common.RevitSubVersion = application.ControlledApplication.VersionBuild;
			Common.RevitLanguage = application.ControlledApplication.Language.ToString();
			Common.ReviAllUsersAddinsLocation = application.ControlledApplication.AllUsersAddinsLocation;
			Common.RevitSubVersionNumber = application.ControlledApplication.SubVersionNumber;

			// Errors from reading the config file are ignored, and startup carries on with
			// whatever values were already set.
			try
			{
				ReadAppDotConfigSettings();
			}
			catch
			{

			}

			PostingUtils.ReadPostingSettings();

			try
			{
				// Reflection reads the non-public m_uiapp field of UIControlledApplication; if it
				// throws or the field is null, Common.TheUIApplication is left as it was.
				System.Type applicationType = application.GetType();
				applicationType.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty);

				// Map the non Public Field to System.Type
				object uiApp = applicationType.InvokeMember("m_uiapp", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, application, null);
				if (uiApp != null)
				{
					Common.TheUIApplication = (UIApplication)uiApp;
				}
			}
			catch
			{
			}

			// Session records left from before are cleared before events are subscribed, so the
			// first event handlers start with an empty collection.
			if (DocSessionRecords != null && DocSessionRecords.Count > 0)
			{
				DocSessionRecords.Clear();
			}

			SubscribeToAllEvents(application);
			StartAnalyticsSession();

			MyLogger.GetInstance().AddToLog(Resources.TELBEZORevitAddInRevitTwentyStarted, false, false);
			return Result.Succeeded;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TELBEZOAppd_ApplicationInitialized(object sender, ApplicationInitializedEventArgs e)
		{
			PostingUtils.ApplicationStartedTime(currDate, true, Common.usageFeatureStr);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Application_ApplicationClosing(object sender, ApplicationClosingEventArgs e)
		{
			PostingUtils.ApplicationClosedTime(Common.usageFeatureStr);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void m_Application_DocumentChanged(object sender, DocumentChangedEventArgs e)
		{
			// Family documents are skipped entirely; only central project documents are logged.
			if (e.GetDocument().IsFamilyDocument == true)
			{
				return;
			}

			bool isCentral;
			string myLibPath = dataService.GetCentralFileName(e.GetDocument(), out isCentral);
			if (isCentral == true)
			{
				// The GUID derived from the central path is the key shared by all four writers
				// below, so every change in one central file is grouped together.
				Guid docGUID = GetGuidFromCentralFileFullPath(myLibPath);

				Document docCurrent = e.GetDocument();
				// ActiveView can be null when no view is active, in which case an empty view name is used.
				View myView = docCurrent.ActiveView;
				int numChangesAdded = e.GetAddedElementIds().Count;
				int numChangesDeleted = e.GetDeletedElementIds().Count;
				int numChangesModified = e.GetModifiedElementIds().Count;
				// Example: 3 added, 1 deleted and 2 modified gives a total of 6, which goes to
				// WriteLogDocSessionsFrement; a transaction that changes nothing calls no writer.
				int numChangesTotal = numChangesAdded + numChangesDeleted + numChangesModified;
				if (numChangesAdded > 0)
				{
					WriteElementIdColOutReference(docGUID, e.GetAddedElementIds());
				}
				if (numChangesDeleted > 0)
				{
					WriteElementIdColOutDelete(docGUID, e.GetDeletedElementIds());
				}
				if (numChangesModified > 0)
				{
					WriteElementIdColOutModification(docGUID, e.GetModifiedElementIds());
				}
				if (numChangesTotal > 0)
				{
					WriteLogDocSessionsFrement(docGUID, myView != null ? myView.Name : "", numChangesTotal);
				}
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void m_Application_DocumentSynchronizingWithCentral(object sender, DocumentSynchronizingWithCentralEventArgs e)
		{
			// Unlike DocumentChanged, this handler applies no family or central filter; the empty
			// string and zero are passed unchanged to the record writer.
			WriteNewDocSessionRecords(NumDocSessionRecords.BeforeSyncDocument, e.Document, "", 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void m_Application_DocumentSynchronizedWithCentral(object sender, DocumentSynchronizedWithCentralEventArgs e)
		{
			// Pairs with the BeforeSyncDocument record, so a single sync produces one record
			// before it and one after.
			WriteNewDocSessionRecords(NumDocSessionRecords.AfterSyncDocument, e.Document, "", 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void m_Application_DocumentOpened(object caller, DocumentOpenedEventArgs e)
		{
			// The journal is parsed and an Open record written only for central project documents,
			// and the journal is matched by the short name of the central file.
			if (e.Document.IsFamilyDocument == false)
			{
				bool isCentral;
				string myLibPath = dataService.GetCentralFileName(e.Document, out isCentral);
				if (isCentral == true)
				{
					Common.JournalLogInformation = JournalReader.ProcessJournalFile(dataService.GetJournalFile(e.Document), dataService.GetShortFileName(myLibPath));
					WriteNewDocSessionRecords(NumDocSessionRecords.Open, e.Document, "", 0);
				}
			}

			// Reset for every opened document, family ones included, which ends the opening window
			// set in DocumentOpening.
			isDocCurrentlyOpening = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void m_Application_DocumentOpening(object caller, DocumentOpeningEventArgs e)
		{
			// The opening timestamp is kept only for projects, but both flags are set for every
			// document type.
			if (e.DocumentType == DocumentType.Project)
			{
				docOpeningTime = DateTime.Now;
			}

			isDocCurrentlyOpening = true;
			isDocCurrentlyClosing = false;

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void m_Application_DocumentClosing(object caller, DocumentClosingEventArgs e)
		{
			// The Close record is written first, and the closing flag is set only after it.
			WriteNewDocSessionRecords(NumDocSessionRecords.Close, e.Document, "", 0);
			isDocCurrentlyClosing = true;

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void m_Application_DocumentPrinting(object caller, DocumentPrintingEventArgs e)
		{
			if (e.Document.IsFamilyDocument == true)
			{
				return;
			}

			bool isCentral;
			string myLibPath = dataService.GetCentralFileName(e.Document, out isCentral);
			if (isCentral == true)
			{
				// Counts print events, not sheets: printing 10 sheets in one job adds 1.
				sheetPrintCount++;
				ResetPrintingSheetListNameInstance();
				Document doc = e.Document;
				IList<ElementId> viewIdList = e.GetViewElementIds();
				printingSheetListStart = DateTime.Now;
				foreach (ElementId eId in viewIdList)
				{
					Element element = doc.GetElement(eId);
					try
					{
						// For a plain view, element as ViewSheet yields null, and reading
						// SheetNumber throws; the catch then records the view's Name. Examples:
						// sheet A101 is recorded as "A101", a sheet named Cover with a blank
						// number as "Cover", and a floor plan by its view name.
						ViewSheet theSheet = element as ViewSheet;
						if (string.IsNullOrWhiteSpace(theSheet.SheetNumber))
						{
							lastPrintedSheetNumberList.Add(theSheet.Name);
						}
						else
						{
							lastPrintedSheetNumberList.Add(theSheet.SheetNumber);
						}
					}
					catch
					{
						View theView = element as View;
						lastPrintedSheetNumberList.Add(theView.Name);
					}
				}
			}
		}
	}
}
