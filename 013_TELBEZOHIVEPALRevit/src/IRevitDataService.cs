/*
 * Declares the contract for a service that reads data out of a Revit Document or UIDocument, and
 * opens the phase, design option, workset and material dialogs. Most members take the Document to
 * inspect and return strings, counts, or lists of shared types such as MyItem, MyPair and the Log
 * objects. Several members return a second result through an out parameter alongside their return
 * value. Only signatures are fixed here; no call order or shared state is declared.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TELBEZO.PAL.Shared;
using System;
using System.Collections.Generic;

namespace TELBEZO.HIVE.PAL.Revit
{
	public interface IRevitDataService
	{
		void OpenDialog_Phase();

		void OpenDialog_DesignOptions();

		void OpenDialog_Worksets();

		void OpenDialog_Materials();

		int GetSheetCount(Document doc);

		/// <summary>
		/// Besides the name, reports through isWorkshared whether the document is workshared; the
		/// overload below omits that flag.
		/// </summary>
		string GetCentralFileName(Document doc, out bool isWorkshared);

		string GetCentralFileName(Document doc);

		bool InCentralFile(string central, string local);

		string GetLevel(Document doc, ElementId id);

		List<Level> GetLevels(Document doc);

		List<MyItem> GetLevelsAsMyItem(Document doc);

		int GetOpenViewCount(UIDocument uiDoc);

		List<LogAddInObj> GetAddIns(UIControlledApplication app, string ourAppName, string ourAppVersion, DateTime logDate);

		List<LogLinkObj> GetLinks(Document doc, string centralFileName, Guid DocSessionId, string pathName);

		string GetC4rPath(Document doc, string path);

		string GetLocalFileName(Document doc);

		LogMachineObj GetMachinLog(Guid docGuid, string centralFileName, bool isWorkshared);

		List<MyItem> GetRoomsToMyItems(Document doc);

		List<MyItem> GetSpacesToMyItems(Document doc);

		string GetShortFileName(Document doc);

		string GetShortFileName(string path);

		string GetJournalFile(Document doc);

		/// <summary>
		/// Returns the view-type list and hands back the summary object through the out parameter.
		/// </summary>
		List<LogViewTypeObj> GetSummary(Document doc, string centralFileName, Guid docGuid, int eventId, DateTime summaryDate, bool isWorkshared, out LogSummaryObj summary);

		/// <summary>
		/// warningIdct is an out count delivered together with the warning list.
		/// </summary>
		List<LogWarningObj> GetWarnings(Document doc, Guid docId, string centralFileName, out int warningIdct);

		WorksetInfo GetWorksetStatus(Document doc);

		string GetWorksetName(Document doc, ElementId elemId);

		List<MyVport> GetVports(Document doc);

		List<MyPair> GetFamilyCategoryCount(Document doc);

		List<MyPair> GetRoomOrSpacesArea(Document doc);

		List<MyPair> GetRoomsArea(Document doc);

		List<MyPair> GetRoomsCount(Document doc);

		List<MyPair> GetSpacesArea(Document doc);

		List<MyPair> GetSpacesCount(Document doc);

		/// <summary>
		/// isInplace selects which families to gather, and the category pairs come back through the
		/// out parameter.
		/// </summary>
		List<MyItem> GetFamiliesAndCategories(Document doc, bool isInplace, out List<MyPair> categories);

		/// <summary>
		/// Takes an already gathered family list plus a category to select by, rather than reading
		/// the document alone.
		/// </summary>
		List<MyItem> GetFamiliesByCategory(Document doc, List<MyItem> allFamilies, string category);

		List<MyItem> GetTypesByFamilyName(Document doc, string familyName);

		List<MyItem> GetInstancesByTypeName(Document doc, string familyName, string typeName);

		List<MyItem> GetViewTypesAndNames(Document doc, out List<MyPair> viewTypes);
	}
}
