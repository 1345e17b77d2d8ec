using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Functions;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// The operations the content opener sends to AutoCAD, over the routes of the AutoCAD add-in's
    /// web API (010: DocumentsController "api/acad/documents", AcadCoreController "api/acad/core",
    /// Civil3DStyleController "api/c3d/styles"), with JSON bodies.
    /// </summary>
    public partial class AcadDesignApplication
    {
        /// <summary>POST, LoadAcadBlockRequest: inserts the drawing as a block, answers ActiveAcadDocumentData.</summary>
        public const string BlockLoadRoute = "api/acad/documents/blocks/load";

        /// <summary>POST, LoadAcadCommandMacroRequest: answers a Response.</summary>
        public const string CommandMacroLoadRoute = "api/acad/documents/commandmacro/load";

        /// <summary>POST, LoadAcadSubassemblyRequest: answers a Response.</summary>
        public const string SubassemblyLoadRoute = "api/acad/documents/subassembly/load";

        /// <summary>GET ?filename=: runs the Dynamo script, answers ActiveAcadDocumentData.</summary>
        public const string DocumentLoadDynamoScriptRoute = "api/acad/documents/loaddynamoscript";

        /// <summary>POST, LoadAcadCoreRequest: sends "{CommandString} \"{FilePath}\" " to the command line, no body.</summary>
        public const string CoreLoadRoute = "api/acad/core/load";

        /// <summary>POST, LoadAcadLispRequest: loads the LISP file and runs its function, no body.</summary>
        public const string CoreLoadLispRoutineRoute = "api/acad/core/loadlisproutine";

        /// <summary>
        /// AutoCAD's command that loads a .NET assembly (with "_", so that it is the same in
        /// every language of AutoCAD).
        /// </summary>
        public const string NetLoadCommand = "_NETLOAD";

        /// <summary>
        /// The request types the AutoCAD add-in serves, by type name, and their routes. A derived
        /// request type (RunBricsCADCommandRequest, LoadAcadSubAssemblyRequest) takes the route of
        /// its base type.
        /// </summary>
        private static readonly Dictionary<string, string> ServedRoutes = new Dictionary<string, string>
        {
            { nameof(RunAutoCADCommandRequest), CommandMacroLoadRoute },
            { nameof(LoadAcadCommandMacroRequest), CommandMacroLoadRoute },
            { nameof(LoadAcadLispRequest), CoreLoadLispRoutineRoute },
            { nameof(LoadAcadCoreRequest), CoreLoadRoute },
            { nameof(LoadAcadSubassemblyRequest), SubassemblyLoadRoute },
            { nameof(LoadAcadBlockRequest), BlockLoadRoute },
            { nameof(LoadC3DStyleRequest), AcadApiConstants.INSERT_C3D_STYLE },
        };

        /// <summary>
        /// AutoCAD is numbered by its release year (e.g. 2018) and by its release number (22);
        /// Version may hold either, and the other is derived from it.
        /// </summary>
        public override HiveApplication HiveApplication
        {
            get
            {
                return Version >= 1990
                    ? new HiveApplication(Type, Version, ToReleaseNumber(Version))
                    : new HiveApplication(Type, AcadVersionFunctions.ToReleaseYear(Version), Version);
            }
        }

        /// <summary>
        /// The release number of an AutoCAD release year (2013-2014: 19, 2015-2016: 20, 2017: 21,
        /// 2018: 22, 2019-2020: 23, 2021-2024: 24, 2025 on: 25), the inverse of
        /// AcadVersionFunctions.ToReleaseYear; a year before 2013 is returned as it is.
        /// </summary>
        private static int ToReleaseNumber(int releaseYear)
        {
            if (releaseYear >= 2025) return 25;
            if (releaseYear >= 2021) return 24;
            if (releaseYear >= 2019) return 23;
            if (releaseYear == 2018) return 22;
            if (releaseYear == 2017) return 21;
            if (releaseYear >= 2015) return 20;
            if (releaseYear >= 2013) return 19;
            return releaseYear;
        }

        /// <inheritdoc />
        protected override bool TryGetServedRoute(string requestTypeName, out string route)
        {
            return ServedRoutes.TryGetValue(requestTypeName, out route);
        }

        /// <summary>
        /// Inserts a drawing into the active drawing as a block named after the file, reloading
        /// the block definition when asked and then, when asked, letting the user place it; returns
        /// the active drawing's state afterwards. The block goes in at full scale (the add-in reads its insert
        /// instructions, and fails on none).
        /// </summary>
        public Task<ActiveAcadDocumentData> LoadDrawing(string drawingFilePath, bool reload, bool startPlacement = false)
        {
            var request = new LoadAcadBlockRequest(Path.GetFileNameWithoutExtension(drawingFilePath ?? string.Empty),
                drawingFilePath, reload, startPlacement, new TELBEZO.Hive.Cms.Shared.Acad.Models.BlockInsertData { ScaleFactor = 1 });
            return Post<ActiveAcadDocumentData>(BlockLoadRoute, request);
        }

        /// <summary>
        /// Runs a Dynamo script in the active drawing and returns the drawing's state afterwards.
        /// </summary>
        public Task<ActiveAcadDocumentData> LoadDynamoScript(string dynamoScriptPath)
        {
            var endpoint = $"{DocumentLoadDynamoScriptRoute}?filename={Uri.EscapeDataString(dynamoScriptPath ?? string.Empty)}";
            return Get<ActiveAcadDocumentData>(endpoint);
        }

        /// <summary>
        /// Loads a .NET assembly into AutoCAD (its NETLOAD command, through the add-in's core load
        /// route). True once AutoCAD took the command; false, logged, when the add-in refused it
        /// (e.g. no active drawing) or did not answer. Blocks until the add-in answers.
        /// </summary>
        public bool NetLoad(string assemblyFilePath)
        {
            try
            {
                return RunSynchronously(async () =>
                {
                    using (await Post(CoreLoadRoute, new LoadAcadCoreRequest(assemblyFilePath, NetLoadCommand)))
                    {
                        return true;
                    }
                });
            }
            catch (HttpRequestException ex)
            {
                Logger.LogException(ex, $"{Name}: NETLOAD of {assemblyFilePath}");
                return false;
            }
        }
    }
}
