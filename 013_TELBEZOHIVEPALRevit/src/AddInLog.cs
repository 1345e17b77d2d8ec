using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Management;
using System.Threading.Tasks;
using TELBEZO.PAL.Shared;


namespace TELBEZO.HIVE.PAL.Revit
{
    internal static partial class AddInLog
    {
        /// <summary>
        /// Because this is async void, callers cannot await it and exceptions never reach them, so
        /// every failure has to be caught inside.
        /// </summary>
        public static async void GetAddinLog(Document doc, IRevitDataService svc, Guid docGuid, string userTimeZoneId, DateTime logDate, bool isWorkshared)
        {
            // The list is cleared before the try, so if the lookup fails or finds nothing, the
            // previous session's add-ins are gone.
            App.Instance.AddIns.Clear(); //clear existing addins and add them in the new session

            try
            {
                var addins = new List<LogAddInObj>();
                addins = svc.GetAddIns(Common.UIControlledApplication, "TELBEZO.HIVE.PAL.Revit.App", Common.Client, logDate);
                foreach (var addin in addins)
                {
                    addin.DocSessionId = docGuid;
                }

                // If nothing is found, nothing is posted and the framework list stays empty.
                if (addins.Count == 0) return; //no addin detected

                // Post to Posting service, the addins are being listed as services in Dcoument SessionDefinition
                var status = await PostingUtils.LogAddinInformationAsync(addins, Common.EndPoint, docGuid, isWorkshared, Common.PostingOptions).ConfigureAwait(false);

                // add also to Framework DATA...
                App.Instance.AddIns = addins;
            }
            catch (Exception ex)
            {
                // log file
                MyLogger.GetInstance().AddToLog("AddIn Telemetry Failed to routers: " + ex.Message, true);
            }
        }
    }
}
