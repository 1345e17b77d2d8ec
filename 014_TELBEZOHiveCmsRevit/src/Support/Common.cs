using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// The running Revit of the add-in (under each of the names its pieces use), its folders and log, and what a web
    /// request hands on to the external events that open documents and run Dynamo.
    /// </summary>
    internal static class Common
    {
        private static UIControlledApplication s_controlledApplication;

        internal static UIApplication UIApp { get; private set; }

        internal static UIApplication GetUIApplication() => UIApp;

        internal static UIApplication GetUiApplication() => UIApp;

        internal static UIApplication GetRevitApp() => UIApp;

        internal static UIApplication GetCloneUiApp() => UIApp;

        internal static UIDocument GetUidocument() => UIApp?.ActiveUIDocument;

        internal static Document GetDocument() => GetUidocument()?.Document;

        internal static Document GetCloneObject() => GetDocument();

        /// <summary>
        /// The document whose elements a request extracts: the active one.
        /// </summary>
        internal static Document GetRestDocument() => GetDocument();

        /// <summary>
        /// The add-in's log of its web API's life (in the temp folder).
        /// </summary>
        internal static string perfLog => Path.Combine(Path.GetTempPath(), "TELBEZO.Hive.Cms.Revit.log");

        /// <summary>
        /// Revit's program folder.
        /// </summary>
        internal static string RevitDirPath => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// The Dynamo graph that the Dynamo external event runs.
        /// </summary>
        internal static string PathDynamo { get; set; }

        /// <summary>
        /// The project that the project-opening external event opens, and the template that the template one opens.
        /// </summary>
        internal static OpenRevitProjectFileRequest OpenFileProject { get; set; }

        internal static string TemplateOpenFile { get; set; }

        internal static string RevitTemplateFilePath
        {
            get => TemplateOpenFile;
            set => TemplateOpenFile = value;
        }

        internal static void SetOpenData(OpenRevitProjectFileRequest request) => OpenFileProject = request;

        internal static void Initialize(UIControlledApplication application) => s_controlledApplication = application;

        /// <summary>
        /// The Revit session the add-in runs in.
        /// </summary>
        internal static void DartHost(UIApplication application) => UIApp = application;

        internal static string GetRevitYear() => s_controlledApplication.ControlledApplication.VersionNumber;

        internal static int GetCurrentRevitVersion() => int.Parse(GetRevitYear());

        /// <summary>
        /// The folder a new local copy of a central model goes to: the user's documents, as Revit does.
        /// </summary>
        internal static string PrepareRevitHandoff() => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        /// <summary>
        /// The folder of the material library under a content root.
        /// </summary>
        internal static string GetLibraryFolder() => "Materials";

        /// <summary>
        /// Dynamo for Revit, from its folder under Revit's add-ins, once: Revit loads it only when Dynamo is started.
        /// </summary>
        internal static void EnsureDynamoIsLoaded()
        {
            if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "DynamoRevitDS"))
            {
                Assembly.LoadFrom(Path.Combine(RevitDirPath, "AddIns", "DynamoForRevit", "Revit", "DynamoRevitDS.dll"));
            }
        }
    }
}
