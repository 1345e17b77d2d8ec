/*
 * Exposes AutoCAD drawing and session operations as Web API endpoints under one route prefix. Each
 * action is a thin adapter: it binds query-string or body parameters, hands them to a drawing
 * service, a loader or an extension method, and wraps the result in a 200 response. Most actions
 * pass their work to AcadTask.Run as a lambda and await it, while a few call straight through on
 * the request thread. The controller keeps no state between requests, since every action builds
 * its own service or loader. Actions that change the drawing first check for an active document,
 * and most of them also require a TELBEZO document, answering 400 with a fixed message when a
 * check fails.
 */
using Autodesk.AutoCAD.DatabaseServices;
using static Autodesk.AutoCAD.Internal.Utils;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Acad.Classes;
using TELBEZO.Hive.Cms.Acad.Extensions;
using TELBEZO.Hive.Cms.Acad;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Acad.AcadCommonUtils;
using TELBEZO.Hive.Cms.SharedProps.Acad;


namespace TELBEZO.Hive.Cms.Acad.Controllers
{
    /// <summary>
    /// Every route below is relative to this prefix, so GetLayers answers at
    /// api/acad/documents/layers?filename=..., and the filename comes from the query string through
    /// [FromUri].
    /// </summary>
    [RoutePrefix("api/acad/documents")]
    public class DocumentsController : ApiController
    {
        /// <summary>
        /// Returns if the current autocad document is saved
        /// </summary>
        [Route("isSaved")]
        [HttpGet]
        public async Task<IHttpActionResult> IsSaved()
        {
            // Called directly rather than through AcadTask.Run, and the method contains no await,
            // so it runs synchronously and returns an already completed task. Both outcomes are
            // 200 responses whose body is the boolean.
            if (!Common.IsDocumentSaved())
                return Ok(false);

            return Ok(true);
        }

        /// <summary>
        /// Returns if a current document is active
        /// </summary>
        [Route("active")]
        [HttpGet]
        public async Task<IHttpActionResult> ActiveDocumentExists()
        {
            // The body is whatever GetActiveDocumentData builds, not a bare flag, so callers must
            // read the returned object to learn whether a document is active.
            var data = await AcadTask.Run(() => AcadApplicationExtensions.GetActiveDocumentData());
            return Ok(data);
        }

        /// <summary>
        /// Gets the version format of a given document 
        /// ie. AutoCAD 2013 DWG format
        /// </summary>
        [Route("version")]
        [HttpGet]
        public async Task<IHttpActionResult> GetVersion([FromUri] string filename)
        {
            // A fresh service per request means nothing read from one drawing carries over to the
            // next call.
            AcadDrawingService dwgService = new AcadDrawingService();
            // The version comes back as an int, and the action passes it through unchanged without
            // mapping it to a format name.
            int data = await AcadTask.Run(() => dwgService.GetDwgVersion(filename));

            return Ok(data);
        }

        /// <summary>
        /// Gets basic props of a drawing
        /// </summary>
        [HttpGet]
        [Route("props")]
        public async Task<IHttpActionResult> GetProps([FromUri] string filename)
        {
            // Same pattern as GetVersion: build a new service, run the read inside AcadTask.Run,
            // and return whatever it produces.
            AcadDrawingService dwgService = new AcadDrawingService();
            var data = await AcadTask.Run(() => dwgService.GetProps(filename));
            return Ok(data);
        }

        /// <summary>
        /// Returns a list of all layer properties in the given DWG file
        /// </summary>
        [HttpGet]
        [Route("layerprops")]
        public async Task<IHttpActionResult> GetLayerProps([FromUri] string filename)
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            var data = await AcadTask.Run(() => dwgService.GetLayerProps(filename));
            return Ok(data);
        }

        /// <summary>
        /// Return a list of all layer names in the given DWG file
        /// </summary>
        [HttpGet]
        [Route("layers")]
        public async Task<IHttpActionResult> GetLayers([FromUri] string filename)
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            var data = await AcadTask.Run(() => dwgService.GetLayers(filename));
            return Ok(data);
        }

        /// <summary>
        /// Returns a list of all linetypes in the given DWG file
        /// </summary>
        [Route("linetypes")]
        [HttpGet]
        public async Task<IHttpActionResult> GetLinetypes([FromUri] string filename)
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            var data = await AcadTask.Run(() => dwgService.GetLinetypes(filename));
            return Ok(data);
        }

        /// <summary>
        /// Returns a list of all plot styles in the given DWG file
        /// </summary>
        [Route("plotstyles")]
        [HttpGet]
        public async Task<IHttpActionResult> GetPlotStyles([FromUri] string filename)
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            var data = await AcadTask.Run(() => dwgService.GetPlotStyles(filename));
            return Ok(data);
        }

        /// <summary>
        /// Returns a list of all lineweights in the given DWG file
        /// </summary>
        [Route("lineweights")]
        [HttpGet]
        public async Task<IHttpActionResult> GetLineWeights([FromUri] string filename)
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            var data = await AcadTask.Run(() => dwgService.GetLineWeights(filename));
            return Ok(data);
        }

        /// <summary>
        /// Returns the measurement value used in the DWG file
        /// </summary>
        [HttpGet]
        [Route("measurement")]
        public async Task<IHttpActionResult> GetMeasurement([FromUri] string filename)
        {
            // Calls the static extension directly inside AcadTask.Run, because the static
            // extension needs no service instance.
            var data = await AcadTask.Run(() => AcadApplicationExtensions.ReadDrawingMeasurementSystem(filename));
            return Ok(data);
        }

        /// <summary>
        /// Returns the insertion unit used in the DWG file
        /// </summary>
        [Route("insunit")]
        [HttpGet]
        public async Task<IHttpActionResult> GetInsUnit([FromUri] string filename)
        {
            // The file path is passed through as given, and the action neither validates nor
            // normalises it here.
            var data = await AcadTask.Run(() => AcadApplicationExtensions.GetBlockInsertUnits(filename));
            return Ok(data);
        }

        /// <summary>
        /// Returns the color from a given string as R,G,B,Name
        /// </summary>
        [Route("color")]
        [HttpGet]
        public async Task<IHttpActionResult> GetColorFromString([FromUri] string colorname)
        {
            // Despite the method name, the input is a color name string, and the conversion result
            // is returned as is.
            var data = await AcadTask.Run(() => AcadApplicationExtensions.ConvertColorToString(colorname));
            return Ok(data);
        }

        /// <summary>
        /// Returns a list of all autocad elements in a DWG file
        /// </summary>
        [Route("elements")]
        [HttpGet]
        public async Task<IHttpActionResult> GetElements([FromUri] string filename)
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            var data = await AcadTask.Run(() => dwgService.GetElements(filename));
            return Ok(data);
        }

       

        /// <summary>
        /// Returns a preview image from a given block definition in the AutoCAD palette
        /// </summary>
        [Route("preview")]
        [HttpGet]
        public async Task<IHttpActionResult> GetPreviewImage([FromUri] string filename, [FromUri] int imageStyle, int imageSize)
        {
            // imageSize carries no [FromUri], but Web API binds simple types such as int from the
            // query string by default, so all three values come from the URI. The two trailing
            // booleans are fixed for every request to this route.
            var data = await AcadTask.Run(() => AcadApplicationExtensions.GetBlockPreviewImage(filename, imageStyle, imageSize, false, true));
            return Ok(data);
        }

        /// <summary>
        /// Returns the insert data of a given assembly
        /// </summary>
        [HttpPatch]
        [Route("assembly/properties")]
        public async Task<IHttpActionResult> GetAssemblyPreviewImage([FromBody] LoadAcadAssemblyRequest request)
        {
            // Exposed as PATCH so the request can travel in the body even though it only reads
            // data. The literals 1 and 100 are the same on every call, and the insert instructions
            // are taken from the request itself as well as being part of it.
            var assemblyData = await AcadTask.Run(() => new AcadAssemblyLoader().GetAssemblyInsertData(request, 1, 100, request.AssemblyInsertInstructions));

            return Ok(assemblyData);

        }

        

        /// <summary>
        /// Returns a preview image of the block in the given request
        /// </summary>
        [Route("createpreview")]
        [HttpPatch]
        public async Task<IHttpActionResult> CreatePreviewImage([FromBody] LoadAcadBlockRequest request)
        {
            // Uses the overload that takes the whole block request, unlike GetPreviewImage, which
            // passes a filename and size values.
            var data = await AcadTask.Run(() => AcadApplicationExtensions.GetBlockPreviewImage(request));
            return Ok(data);

        }

        [Route("blockinsertdata")]
        [HttpGet]
        public async Task<IHttpActionResult> GetBlockInsertData([FromUri] string blockname, [FromUri] string filename)
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            // Runs directly on the request thread without AcadTask.Run, and the method has no
            // await, so the lookup finishes before the completed task is returned.
            var data = dwgService.GetBlockInsertDataFromInstance(blockname, filename);
            return Ok(data);
        }

        [Route("blockinsertdata2")]
        [HttpGet]
        public async Task<IHttpActionResult> GetBlockInsertData2([FromUri] string blockname)
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            // Same lookup without a filename, using the one-argument overload of
            // GetBlockInsertDataFromInstance, and it also bypasses AcadTask.Run.
            var data = dwgService.GetBlockInsertDataFromInstance(blockname);
            return Ok(data);
        }

        [Route("drawinginsertdata")]
        [HttpGet]
        public async Task<IHttpActionResult> GetDrawingInsertData([FromUri] string filename)
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            // Reads insert data for a whole drawing rather than a named block, again synchronously
            // and outside AcadTask.Run.
            var data = dwgService.GetBlockInsertDataFromDrawing(filename);
            return Ok(data);
        }

        [Route("checkIfSelfReferencedDwg")]
        [HttpGet]
        public async Task<IHttpActionResult> CheckIfSelfReferencedDwg([FromUri] string filename)
        {
            // The service is constructed inside the lambda, so its creation also happens within
            // AcadTask.Run, unlike the other actions, which build it before queueing.
            var data = await AcadTask.Run(() => new AcadDrawingService().CheckIfSelfReferencedDwg(filename));
            return Ok(data);
        }

        [Route("blocks/load")]
        [HttpPost]
        public async Task<IHttpActionResult> LoadBlock([FromBody] LoadAcadBlockRequest request)
        {
             // The active-document check runs on the request thread before anything is queued, so
             // a request with no open drawing never reaches the loader and gets 400 with
             // PALETTE_NOT_RUNNING.
             if (!AcadApplicationExtensions.IsDocumentActive())
                return BadRequest(Common.PALETTE_NOT_RUNNING);

             AcadBlockLoader blockLoader = new AcadBlockLoader();
             // LoadBlock and CopyBlock differ only in this boolean: false here, true for the copy
             // route.
             var data = await AcadTask.Run(() => blockLoader.LoadBlock(request, false));

             return Ok(data);
        }

        [Route("blocks/copy")]
        [HttpPost]
        public async Task<IHttpActionResult> CopyBlock([FromBody] LoadAcadBlockRequest request)
        {
            if (!AcadApplicationExtensions.IsDocumentActive())
                return BadRequest(Common.PALETTE_NOT_RUNNING);

            AcadBlockLoader blockLoader = new AcadBlockLoader();
            // Passing true is the only thing that distinguishes a copy from a load at this layer.
            var data = await AcadTask.Run(() => blockLoader.LoadBlock(request, true));

            return Ok(data);
        }

        [Route("palettearchive/load")]
        [HttpPost]
        public async Task<IHttpActionResult> LoadPaletteArchive([FromBody] LoadAcadPaletteRequest request)
        {
            // Unlike the block, assembly and macro routes, this one checks for no active document
            // before loading.
            AcadPaletteArchiveLoader paletteLoader = new AcadPaletteArchiveLoader();
            var data = await AcadTask.Run(() => paletteLoader.LoadPaletteArchive(request));
            return Ok(data);
        }

        [Route("PalettePaths")]
        [HttpGet]
        public async Task<IHttpActionResult> GetPalettePaths()
        {
            // Called directly on the request thread without AcadTask.Run, and the fully qualified
            // name resolves to the same class imported above.
            var data = TELBEZO.Hive.Cms.Acad.Extensions.AcadApplicationExtensions.GetCurrentAutoCADProfilesSupportPaths();
            return Ok(data);
        }

        /// <summary>
        /// Gets a list of all the autocad elements in tool palettes you have pinned
        /// </summary>
        [Route("AcadElementsFromToolPalette")]
        [HttpGet]
        public async Task<IHttpActionResult> AcadElementsFromToolPalette([FromUri] string filename)
        {
            // The result is explicitly typed, so a change in the return type of GetToolInformation
            // surfaces here at build time.
            AcadElementsFromToolPalettes data = await AcadTask.Run(() => AcadApplicationExtensions.GetToolInformation(filename));
            return Ok(data);
        }

        [Route("currentversion")]
        [HttpGet]
        public async Task<IHttpActionResult> GetCurrentVersion()
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            var data = await AcadTask.Run(() => dwgService.GetCurrentDwgVersion());
            return Ok(data);
        }

        [Route("AccThumbnail")]
        [HttpGet]
        public async Task<IHttpActionResult> AccGetThumbnail([FromUri] string filename)
        {
            // Uses the single-argument overload and runs synchronously, without AcadTask.Run.
            var data = AcadApplicationExtensions.GetBlockPreviewImage(filename);
            return Ok(data);
        }

        [Route("thumbnails")]
        [HttpGet]
        public async Task<IHttpActionResult> GetThumbnails([FromUri] string filename)
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            // Returns the thumbnails for the whole file, while the next action narrows the request
            // to one block by name.
            var data = await AcadTask.Run(() => dwgService.GetThumbNails(filename));
            return Ok(data);
        }

        [Route("thumbnail")]
        [HttpGet]
        public async Task<IHttpActionResult> GetThumbnail([FromUri] string filename, [FromUri] string blockname)
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            var data = await AcadTask.Run(() => dwgService.GetThumbNail(filename, blockname));
            return Ok(data);
        }

        [Route("dynamicprops")]
        [HttpGet]
        public async Task<IHttpActionResult> GetDynamicProps([FromUri] string filename, [FromUri] string blockname)
        {
            // A missing filename ends the action before any service is created or any work is
            // queued, and no Ok response is produced.
            if (filename == null)
            {
                return null;
            }

            AcadDrawingService dwgService = new AcadDrawingService();
            var data = await AcadTask.Run(() => dwgService.GetDynamicPropertiesFromInstance(filename, blockname));
            return Ok(data);
        }

        [Route("dynamicprops2")]
        [HttpGet]
        public async Task<IHttpActionResult> GetDynamicProps2([FromUri] string blockname)
        {
            AcadDrawingService dwgService = new AcadDrawingService();
            // Uses the single-argument overload of GetDynamicPropertiesFromInstance, which needs
            // only the block name.
            var data = await AcadTask.Run(() => dwgService.GetDynamicPropertiesFromInstance(blockname));
            return Ok(data);
        }

        [Route("minimizewindow")]
        [HttpGet]
        public async Task<IHttpActionResult> MinimizeAsync()
        {
            // Any exception from the toggle is swallowed and turned into a 200 response with -1,
            // so callers must tell failure apart from a real result by that value.
            try
            {
                var data = await AcadTask.Run(() => AcadApplicationExtensions.ToggleMainWindowState());
                return Ok(data);
            }
            catch (Exception)
            {
                return Ok(-1);
            }
        }
        /// <summary>
        /// Returns the window state of the autocad program
        /// </summary>
        [Route("getwindowstate")]
        [HttpGet]
        public async Task<IHttpActionResult> GetWindowStateAsync([FromUri]int state)
        {
            try
            {
                // Failures are reported the same way as in MinimizeAsync: a 200 response carrying
                // -1 rather than an error status.
                var data = await AcadTask.Run(() => AcadApplicationExtensions.GetMainWindowState());
                return Ok(data);
            }
            catch (Exception)
            {
                return Ok(-1);
            }
        }
        /// <summary>
        /// Sets the window state of the autocad program
        /// </summary>
        [Route("setwindowstate")]
        [HttpGet]
        public async Task<IHttpActionResult> SetWindowStateAsync([FromUri]int state)
        {
            try
            {

                // The requested state is passed through unchanged, and on any exception the
                // response is 200 with false instead of an error status.
                var data = await AcadTask.Run(() => AcadApplicationExtensions.SetMainWindowState(state));
                return Ok(data);
            }
            catch (Exception)
            {
                return Ok(false);
            }
        }

        /// <summary>
        /// Loads a CIM template sheet into a new acad document
        /// </summary>
        [Route("LoadCIMTemplate")]
        [HttpGet]
        public async Task<IHttpActionResult> LoadCIMTemplate([FromUri]string appName, string filePath)
        {
            // Two checks in order, each with its own message. The first confirms that a document
            // is active, and only then does the second dereference MdiActiveDocument.Database on
            // the request thread to test whether it is a TELBEZO document.
            if (!AcadApplicationExtensions.IsDocumentActive())
                return BadRequest(Common.PALETTE_NOT_RUNNING);
            
            if (!AcadApplicationExtensions.IsTELBEZODocumentActive(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database))
                return BadRequest(Common.NO_DOCUMENT_FOUND);

            // filePath has no [FromUri] attribute, but as a simple string it still binds from the
            // query string, so both values are expected in the URI.
            var response = await AcadTask.Run(() => AcadApplicationExtensions.LoadDocumentProperty(appName, filePath));
            
            return Ok(response);
        }

        [Route("assembly/load")]
        [HttpPost]
        public async Task<IHttpActionResult>  LoadAssembly([FromBody] LoadAcadAssemblyRequest request)
        {
            // Uses the same two-stage guard as LoadCIMTemplate, so an assembly loads only into an
            // active TELBEZO document.
            if (!AcadApplicationExtensions.IsDocumentActive())
                return BadRequest(Common.PALETTE_NOT_RUNNING);

            if (!AcadApplicationExtensions.IsTELBEZODocumentActive(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database))
                return BadRequest(Common.NO_DOCUMENT_FOUND);

            // The loader is created inside the lambda, and the whole request is handed to it
            // without further checks here.
            var data = await AcadTask.Run(() => new AcadAssemblyLoader().LoadAssembly(request));

            return Ok(data);
        }
        [Route("commandmacro/load")]
        [HttpPost]
        public async Task<IHttpActionResult> LoadCommandMacro([FromBody] LoadAcadCommandMacroRequest request)
        {
            // Command macros need only an active document, and unlike assemblies and subassemblies
            // they skip the TELBEZO document check.
            if (!AcadApplicationExtensions.IsDocumentActive())
                return BadRequest(Common.PALETTE_NOT_RUNNING);

            var data = await AcadTask.Run(() => new AcadCommandMacroLoader().LoadAcadCommandMacro(request));

            return Ok(data);
        }
        [Route("subassembly/load")]
        [HttpPost]
        public async Task<IHttpActionResult>  LoadSubassembly([FromBody] LoadAcadSubassemblyRequest request)
        {
            // Same two-stage guard as LoadAssembly, and a failure of either check stops the
            // request before the loader is created.
            if (!AcadApplicationExtensions.IsDocumentActive())
                return BadRequest(Common.PALETTE_NOT_RUNNING);

            if (!AcadApplicationExtensions.IsTELBEZODocumentActive(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database))
                return BadRequest(Common.NO_DOCUMENT_FOUND);

            // The whole body request goes to the subassembly loader, and its result is returned
            // without change.
            var data = await AcadTask.Run(() => new AcadSubassemblyLoader().LoadSubassembly(request));

            return Ok(data);
        }

        /// <summary>
        /// Loads the Dynamo scripts of the given file into the active document
        /// </summary>
        [Route("loaddynamoscript")]
        [HttpGet]
        public async Task<IHttpActionResult> LoadAcadDynamoScript([FromUri] string filename)
        {
            // Follows the two-stage guard, so Dynamo data is read only when the active document
            // passes both checks.
            if (!AcadApplicationExtensions.IsDocumentActive())
                return BadRequest(Common.PALETTE_NOT_RUNNING);

            if (!AcadApplicationExtensions.IsTELBEZODocumentActive(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database))
                return BadRequest(Common.NO_DOCUMENT_FOUND);

            // The filename names the source of the scripts, while the target is always the active
            // document checked above.
            var data = await AcadTask.Run(() => AcadApplicationExtensions.GetDynamoDataForActiveDocument(filename));
            
            return Ok(data);
        }

    }
}
