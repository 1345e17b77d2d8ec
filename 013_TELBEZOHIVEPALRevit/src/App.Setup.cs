/*
 * This part of the Revit application class sets up its starting state and its analytics session.
 * The constructor gives every per-document tracking field an empty collection or an initial value,
 * so event handlers can add to them without null checks. StartAnalyticsSession builds app, product
 * and Revit host descriptions, tries to read the signed-in user, and then starts an analytics
 * client session; a failure in either step is caught so start-up goes on. PostCommandAndWaitAsync
 * posts a Revit command and pauses, and EventIdAndTime pairs an event id with a timestamp for the
 * Guid-keyed counters.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using System.Reflection;
using System.Runtime.CompilerServices;
using TELBEZO.PAL.Shared;
using Autodesk.Revit.DB;
using System.Windows;
using TELBEZO.Analytics.Shared.Models;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Net.Http;
using Autodesk.Revit.Exceptions;
using System.Management;
using System.Xml.XPath;
using System.Threading.Tasks;
using System.ComponentModel;
using TELBEZO.Analytics.Client;

namespace TELBEZO.HIVE.PAL.Revit
{
    /// <summary>
    /// Implements the Revit add-in interface IExternalApplication
    /// </summary>
    public partial class App : IExternalApplication, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so one set of click records keyed by Guid is shared across every App instance in
        /// the Revit process.
        /// </summary>
        public static Dictionary<Guid, string> ButtonClicks = new Dictionary<Guid, string>();
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartAnalyticsSession()
        {
            // The version is read from the installed product that owns this assembly's file
            // location, and the same value is passed to both the app and product descriptions
            // below.
            string ProductVersion = Util.DebugTools.ProductInformation.GetInstalledTELBEZOProductVersion(Assembly.GetExecutingAssembly().Location);

            TelbezoAppInfo appInfo = new TelbezoAppInfo(AddIn.Deployment.Id, AddIn.Deployment.Name, ProductVersion);
            TelbezoProductInfo productInfo = new TelbezoProductInfo(AddIn.Deployment.Id, AddIn.Deployment.Name, ProductVersion);

            AutodeskAppInfo autodeskAppInfo = new AutodeskAppInfo(Common.GetRevitVersion(), Common.RevitSubVersion, Common.RevitLanguage, Common.RevitSubVersionNumber);

            // Stays null unless sign-in lookup fully succeeds, so the analytics session can still
            // start without a user.
            TelbezoUserInfo userInfo = null;

            try
            {
                // If this throws, or returns null so that reading user.OrganizationId throws, the
                // catch below clears userInfo and NotifyUserSignedIn is never called.
                TELBEZO.Authentication.Shared.Models.User user = new Authentication.AddIns.AddInAuthentication(AddIn.Deployment.Name, TELBEZO.Authentication.Shared.AuthenticationEnvironment.Production).GetSignedInUser();
                TelbezoOrganizationInfo organizationInfo = new TelbezoOrganizationInfo(user.OrganizationId, user.OrganizationName);
                userInfo = new TelbezoUserInfo(user.Id, user.Email, user.DisplayName, organizationInfo);

                // Runs only after userInfo has been built, so listeners hear of a sign-in only
                // when the user's ids and name were read.
                NotifyUserSignedIn(user.OrganizationId, user.Id, user.DisplayName);

            }
            catch (Exception ex)
            {
                // Resetting here covers a throw that happens after userInfo was assigned, such as
                // one raised inside NotifyUserSignedIn.
                userInfo = null;
            }

            try
            {
                // The client is stored in a field so later handlers can log to the same session;
                // if construction throws, StartSession is skipped and the field keeps its prior
                // value.
                analyticsClient = new AppAnalyticsClient(AddIn.Deployment.Name, appInfo, productInfo, autodeskAppInfo, userInfo);
                analyticsClient.StartSession();
            }
            catch (Exception ex2)
            {
                // do nothing on purpose.  Don't want the app to crash.
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void NotifyUserSignedIn (Guid organizationId, Guid userId, string displayName)
        {
            // Passes the ids and display name unchanged to OnUserSignedIn.
            OnUserSignedIn(organizationId, userId, displayName);
        }
        /// <summary>
        /// These three name maps start null, unlike SharedNames, so any reader must allow for null
        /// until they are filled.
        /// </summary>
        static Dictionary<Guid, string> primaryNames = null;
        static Dictionary<Guid, string> secondaryNames = null;
        static Dictionary<Guid, string> tertiaryNames = null;
        public static Dictionary<Guid, string> SharedNames = new Dictionary<Guid, string>();
        public static bool SharedFlag = false;
        /// <summary>
        /// Class constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public App ()
        {
            // Every tracking collection is created empty here so later handlers can add to them
            // without null checks.
            // DateTime.MinValue marks a time that has not been set yet.
            this.docOpeningTime = DateTime.MinValue;
            // Starts true, so the first document event is handled as part of an opening.
            this.isDocCurrentlyOpening = true;
            // Empty strings rather than null let path comparisons run before any view has been
            // activated.
            this.viewActivatingDocPath = string.Empty;
            this.viewActivatedDocPath = string.Empty;
            this.viewStartTimes = new Dictionary<string, DateTime>();
            this.lastPrintedSheetNumberList = new List<string>();
            this.failedPrintViewNames = new List<string>();
            this.printedViewNames = new List<string>();
            this.syncEventCounters = new Dictionary<Guid, EventIdAndTime>();
            this.saveEventCounters = new Dictionary<Guid, EventIdAndTime>();
            this.viewEventCounters = new Dictionary<Guid, EventIdAndTime>();
            // Nested map: for each document Guid, a count per view action name.
            this.viewActionCounts = new Dictionary<Guid, Dictionary<string, int>>();
            this.addedElements = new Dictionary<Guid, List<MyElementInfo>>();
            this.deletedElements = new Dictionary<Guid, List<MyElementInfo>>();
            this.modifiedElements = new Dictionary<Guid, List<MyElementInfo>>();
            this.roomsAsMyItem = new List<MyItem>();
            this.levelAsMyItem = new List<MyItem>();
            this.roomsOrSpacesByLevel = new List<MyPair>();
            this.roomsByLevel = new List<MyPair>();
            this.spacesByLevel = new List<MyPair>();
            this.familyCountsByCat = new List<MyPair>();
            // The view, sheet, warning, warning type and link counts all start from this same call
            // with the same argument.
            this.totalViewCt = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1142);
            this.totalSheetCt = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1142);
            this.warningCt = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1142);
            this.warningTypeCt = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1142);
            this.docSession = new LogDocSessionExpandedObj();
            this.docSessionRecords = new Dictionary<Guid, LogDocSessionExpandedObj>();
            this.docIds = new Dictionary<string, Guid>();
            this.viewTypes = new List<TELBEZO.PAL.Shared.LogViewTypeObj>();
            this.lastSTCs = new Dictionary<Guid, MyPair>();
            this.warnings = new List<LogWarningObj>();
            this.docWarningItemHashes = new List<WarningHashObj>();
            this.addIns = new List<LogAddInObj>();
            this.linkCt = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1142);
            // An ObservableCollection raises change notifications, so bound UI can see links as
            // they are added or removed.
            this.externalLinks = new System.Collections.ObjectModel.ObservableCollection<LogLinkObj>();
            this.vports = new List <MyVport>();
            // Both last-sync fields start from one call with an argument that differs from the
            // count fields.
            this.lastSTCDateTime = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1054);
            this.lastSTCDuration = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(1054);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task PostCommandAndWaitAsync()
        {
            // The command id comes from a raw number cast to the PostableCommand enum.
            this.postedCommandId = RevitCommandId.LookupPostableCommandId((PostableCommand)33352);
            // Revit queues a posted command and runs it only after control returns from the
            // current API call, not during this method.
            Common.TheUIApplication.PostCommand(this.postedCommandId);
            // A fixed three-second pause; it does not check whether the posted command has run or
            // finished.
            await Task.Delay(3000);
        }

        private partial struct EventIdAndTime
        {
            /// <summary>
            /// Id of the event recorded last for the Guid this entry is stored under.
            /// </summary>
            public int EventId;
            public DateTime Time;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public EventIdAndTime(int eventId, DateTime time)
            {
                // Every field is assigned, as the language requires of a struct constructor before
                // it returns.
                EventId = eventId;
                Time = time;
            }
        }
    }
}
