/*
 * Runs a Dynamo graph inside Revit when an external event fires: it starts Dynamo headless through
 * a journal-style command, opens the graph at Common.PathDynamo and forces a run. Any exception is
 * swallowed, so a failed run leaves no trace.
 */
using Autodesk.Revit.UI;
using TELBEZO.Revit.Configuration;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using TELBEZO.Revit.FamilyUtils;
using System.Drawing.Imaging;
using Dynamo.Applications;

namespace TELBEZO.Hive.Cms.Revit.Classes
{
	internal class LoadDynamoScriptExternalEventHandler : IExternalEventHandler
	{
		/// <summary>
		/// Execute the command, i.e. load the dynamo script. 
		/// </summary>
		/// <param name="uiapp">Revit application</param>
		public void Execute(UIApplication uiapp)
		{
			try
			{
				var rrdsl = new DynamoRevit();
				var commandData = new DynamoRevitCommandData
				{
					Application = uiapp,
				};
				Common.EnsureDynamoIsLoaded();
				// Journal values are strings, so booleans go in as "True" or "False"; this set
				// hides the UI and selects automation mode.
				IDictionary<string, string> JournalData = new Dictionary<string, string>
				{
					{DynamoRevit.ShowUiKey, false.ToString() },
					{DynamoRevit.AutomationModeKey, true.ToString() },
					{DynamoRevit.DynamoViewCommandFilePath, Common.PathDynamo },
					{DynamoRevit.ForceManualRunKey, true.ToString() },
					{DynamoRevit.DynamoCommandDataBaseValueKey, false.ToString() },
					{DynamoRevit.UsingLibraryKey, true.ToString() },
					{DynamoRevit.DynamoCommandDataBaseKey, false.ToString() }
				};
				commandData.JournalData = JournalData;

				rrdsl.ExecuteCommand(commandData);

				// The static model is read only after ExecuteCommand has run.
				DynamoRevit.RevitDynamoModel.OpenFileFromPath(
					Common.PathDynamo, true);

				(DynamoRevit.RevitDynamoModel as Dynamo.Models.DynamoModel).ForceRun();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Revit uses this name to identify the handler.
		/// </summary>
		public string GetName()
		{
			return "DynamoViewExternalEventHandler";
		}
	}
}
