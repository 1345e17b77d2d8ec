using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using TELBEZO.PAL.Shared;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Threading.Tasks;

namespace TELBEZO.HIVE.PAL.Revit
{
	/// <summary>
	/// Builds and posts one record per opened model; the helper reads below never throw, so a
	/// failed read leaves an empty string or zero in the record.
	/// </summary>
	public static class DocumentLog
	{
        /// <summary>
        /// Generate the log object for the opened document
        /// </summary>
        /// <param name="svc">the sys of the Revit data service</param>
        /// <param name="doc">the Revit document</param>
        /// <param name="centralFileName">the central file name (used for workshared files)</param>
        /// <param name="duration">the time in seconds it took to open the document</param>
        /// <param name="actionDate">the date of the open document action</param>
        /// <param name="isWorkshared">whether the file is workshared</param>
        /// <returns>the log obj</returns>
        public static async Task<LogDocSessionExpandedObj> Write(
            IRevitDataService svc,
            Document doc,
            string centralFileName,
            double duration,
            DateTime actionDate,
            bool isWorkshared
        )
        {
            LogDocSessionExpandedObj exportData = new LogDocSessionExpandedObj();

            var guid = Guid.NewGuid();

            int worksetCt = 0;
            string sBasePoint = string.Empty;
            string sInternalPoint = string.Empty;
            string sSite = string.Empty;

            int worksetOpenCt = 0;
            int worksetEditCt = 0;

            // Both names start as the central name; for a non-workshared file the local name stays
            // equal to it.
            string sCFName = centralFileName;
            string sLFName = centralFileName;

            if (isWorkshared) //load in full local file name
            {
                sLFName = svc.GetLocalFileName(doc);
            }

            double angleToTrueNorth;
            // Read before any field is set so angleToTrueNorth is definitely assigned; it stays 0
            // when the position can't be read.
            sBasePoint = GetBasePointCoord(doc, out angleToTrueNorth);
            sInternalPoint = GetInternalOriginCoord(doc);
            sSite = GetSiteLocation(doc);

            exportData.Id = guid;
            exportData.MachineName = Common.GetMachineName();
            exportData.STCDateTime = new DateTimeOffset(actionDate);
            exportData.CentralFileName = sCFName;
            exportData.CentralFilePath = Common.ParseFolderPath(sCFName);
            exportData.ShortFileName = svc.GetShortFileName(sCFName);
            exportData.UserName = Common.GetUserName();
            exportData.LogDate = Common.GetLogDate(actionDate);
            exportData.LocalFileName = sLFName;
            // Uses the local name, so a workshared file reports the size of the local copy rather
            // than the central.
            exportData.LocalFileSize = GetFileSize(svc, sLFName, doc);
            exportData.OpeningDuration = duration;
            exportData.RevitVersion = Common.GetRevitVersion();
            // The null-coalesce keeps Server non-null when no server name can be parsed from the
            // central name.
            exportData.Server = Common.GetCentralFileServerName(sCFName) ?? "";

            if (isWorkshared)
            {
                // Non-workshared files keep all three workset counts at zero.
                worksetCt = GetWorksetCt(doc, out worksetOpenCt, out worksetEditCt);
            }

            exportData.WorksetCt = worksetCt;
            exportData.WorksetOpenCt = worksetOpenCt;
            exportData.WorksetEditCt = worksetEditCt;

            exportData.BasePoint = sBasePoint;
            exportData.AngleToTrueNorth = angleToTrueNorth;
            exportData.SurveyPoint = sInternalPoint;
            exportData.SiteLatLong = sSite;

            exportData.IsAudit = Common.GetIsAudit(exportData.ShortFileName);
            exportData.Status = true;
            var workshareString = string.Empty;

            if (isWorkshared)
            {
                // Stored before posting, with the same guid as exportData.Id, so the marker in the
                // model and the posted record share one id.
                PostingUtils.StoreSessionData(doc, centralFileName, guid, Common.HIVE_PLUGIN_GUID, Common.IINNFRSession_VendorId);
            }

            // The returned flag is not used; the record is returned whatever the post result.
            var shouldPost = await PostingUtils.PostSessionDataAsync(exportData, endpoint: "LogDocSession/SaveDocSessionExpanded", exportData.Id, isWorkshared, Common.HIVE_PLUGIN_GUID);

            return exportData;

        }

        #region Get Data Methods

        /// <summary>
        /// Gets the base point coords
        /// </summary>
        /// <param name="doc">the Revit document</param>
        /// <param name="angleToTrueNorth">the project angle to true north</param>
        /// <returns>the base point coords</returns>
        private static string GetBasePointCoord(Document doc, out double angleToTrueNorth)
        {
            // Set first because an out parameter must be assigned on every path, including the
            // swallowed exception.
            angleToTrueNorth = 0;

            string sBasePoint = string.Empty;

            try
            {
                ProjectLocation projectLocation = doc.ActiveProjectLocation;
                XYZ origin = new XYZ(0, 0, 0);
                ProjectPosition pp = projectLocation.GetProjectPosition(origin);

                if (pp is null)
                {
                    // Thrown only to reach the empty catch, leaving an empty string and a zero
                    // angle.
                    throw new Exception("No Project Position found");
                }

                // Format is east/north/elevation in "E6" scientific notation, for example
                // 1.500000E+001/0.000000E+000/0.000000E+000.
                sBasePoint = $"{pp.EastWest.ToString("E6")}/{pp.NorthSouth.ToString("E6")}/{pp.Elevation.ToString("E6")}";
                angleToTrueNorth = pp.Angle;
                // Sign flipped, so a position angle of 0.5 is logged as -0.5.
                angleToTrueNorth = 0 - angleToTrueNorth;
            }
            catch
            {
            }

            return sBasePoint;
        }

        /// <summary>
        /// Gets the site location
        /// </summary>
        /// <param name="doc">the Revit document</param>
        /// <returns>the site location</returns>
        private static string GetSiteLocation(Document doc)
        {
            string sSite = string.Empty;
            string _lon = string.Empty;
            string _lat = string.Empty;

            try
            {
                SiteLocation site = doc.ActiveProjectLocation.GetSiteLocation();
                // Dividing by pi/180 turns radians to degrees: 0.9 rad gives about 51.566 degrees.
                _lat = (site.Latitude / 0.017453292519943295).ToString("E6");
                _lon = (site.Longitude / 0.017453292519943295).ToString("E6");
                sSite = _lat + "/" + _lon;
            }
            catch
            {
            }

            return sSite;
        }

        /// <summary>
        /// Gets the internal point coords
        /// </summary>
        /// <param name="doc">the Revit document</param>
        /// <returns>the internal point coords</returns>
        private static string GetInternalOriginCoord(Document doc)
        {
            double dX = 0;
            double dY = 0;
            double dZ = 0;
            string sInternalPoint = string.Empty;

            try
            {
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                ICollection<Element> col = collector.OfClass(typeof(BasePoint)).ToElements();

                foreach (Element e in col)
                {
                    BasePoint bp = (BasePoint)e;
                    // Only the first shared base point is logged; if none is shared the result
                    // stays empty.
                    if (bp.IsShared)
                    {
                        dX = e.get_Parameter(BuiltInParameter.BASEPOINT_EASTWEST_PARAM).AsDouble();
                        dY = e.get_Parameter(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM).AsDouble();
                        dZ = e.get_Parameter(BuiltInParameter.BASEPOINT_ELEVATION_PARAM).AsDouble();
                        sInternalPoint = $"{dX.ToString("E6")}/{dY.ToString("E6")}/{dZ.ToString("E6")}";
                        break;
                    }
                }
            }
            catch
            {
            }

            return sInternalPoint;
        }

        #endregion

        /// <summary>
        /// Gets the size of the local file
        /// </summary>
        /// <param name="svc">The Revit data service</param>
        /// <param name="fullPath">The file path to the local file</param>
        /// <param name="doc">the Revit document</param>
        /// <returns>the file size in bytes</returns>
        private static int GetFileSize(IRevitDataService svc, string fullPath, Document doc)
        {
            long lFileSize = 0;

            try
            {
                if (!fullPath.StartsWith("RSN://"))
                {
                    lFileSize = new FileInfo(fullPath).Length;
                }
                else
                {
                    lFileSize = new FileInfo(svc.GetC4rPath(doc, fullPath)).Length;
                }
            }
            catch
            {
            }

            // Files of 2 GiB or more are reported as int.MaxValue, since the result is an int.
            return (int)Math.Min(lFileSize, int.MaxValue);
        }

        /// <summary>
        /// Gets the workset count for the doc
        /// </summary>
        /// <param name="doc">The Revit doc</param>
        /// <param name="worksetOpenCt">workset open count</param>
        /// <param name="worksetEditCt">workset edit count</param>
        /// <returns>workset count</returns>
        private static int GetWorksetCt(Document doc, out int worksetOpenCt, out int worksetEditCt)
        {
            int worksetCt = 0;
            worksetOpenCt = 0;
            worksetEditCt = 0;
            FilteredWorksetCollector collector = new FilteredWorksetCollector(doc);

            foreach (Workset w in collector)
            {
                // Only valid user worksets are counted, so open and editable counts never exceed
                // the total.
                if (w.IsValidObject && w.Kind == WorksetKind.UserWorkset) //skip standard worksets
                {
                    if (w.IsOpen)
                    {
                        worksetOpenCt += 1;
                    }

                    if (w.IsEditable)
                    {
                        worksetEditCt += 1;
                    }

                    worksetCt += 1;
                }
            }

            return worksetCt;
        }
    }
}
