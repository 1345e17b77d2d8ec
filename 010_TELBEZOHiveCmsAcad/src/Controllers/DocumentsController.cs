/*
 * Exposes AutoCAD drawing queries and load actions as a Web API under one route prefix, so an
 * outside client can read drawing data and push content into the session. Each action builds a
 * helper such as AcadDrawingService or one of the loaders, or calls the AcadApplication helpers,
 * and returns the result as the response body. Most calls go through AcadTask.Run and are awaited;
 * a few are called directly. Actions that change the active drawing first check that a document is
 * active, and most also check its database before doing any work. The controller has no fields, so
 * requests share no state through it.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.Runtime;
using TELBEZO.Client.Common;
using TELBEZO.Hive.Cms.Acad.AcadCommonUtils;
using TELBEZO.Hive.Cms.Acad.Classes;
using TELBEZO.Hive.Cms.Acad.Extensions;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Responses;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using TELBEZO.Util.Common;
using System;
using System.Threading.Tasks;
using System.Web.Http;
using Acad = Autodesk.AutoCAD.Internal;

using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using AcadApplication = TELBEZO.Hive.Cms.Acad.Extensions.AcadApplicationExtensions;
using TELBEZO.Hive.Cms.SharedProps.Acad;

namespace TELBEZO.Hive.Cms.Acad.Controllers
{
	/// <summary>
	/// Every route below is relative to this prefix, so the version action answers GET
	/// api/acad/documents/version?filename=... and LoadBlock answers POST
	/// api/acad/documents/blocks/load.
	/// </summary>
	[RoutePrefix("api/acad/documents")]
	public class DocumentsController : ApiController
	{
		[Route("isSaved")]
		[HttpGet]
		public async Task<IHttpActionResult> IsSaved()
		{
			// Called directly rather than through AcadTask.Run, so the method finishes without
			// awaiting; the value from Common.HasFileBeenSaved is returned unchanged.
			return Ok(Common.HasFileBeenSaved());
		}


		[Route("active")]
		[HttpGet]
		public async Task<IHttpActionResult> ActiveDocumentExists()
		{
			// AcadApplication is the alias for AcadApplicationExtensions, not the AutoCAD
			// Application class, which goes by AcApp here. This uses the parameterless
			// GetActiveDocumentData; LoadAcadDynamoScript calls the overload that takes a
			// filename.
			ActiveAcadDocumentData data = await AcadTask.Run(() => AcadApplication.GetActiveDocumentData());
			return Ok(data);
		}


		[HttpGet]
		[Route("version")]
		public async Task<IHttpActionResult> GetVersion([FromUri] string filename)
		{
			// A fresh AcadDrawingService is built for each request, and the query-string filename
			// is handed on as given; the drawing-reading actions below all follow this pattern.
			AcadDrawingService dwgService = new AcadDrawingService();
			var version = await AcadTask.Run(() => dwgService.GetDwgVersion(filename));
			return Ok(version);
		}


		[Route("props")]
		[HttpGet]
		public async Task<IHttpActionResult> GetProps([FromUri] string filename)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			var props = await AcadTask.Run(() => dwgService.GetProps(filename));
			return Ok(props);
		}


		[Route("layerprops")]
		[HttpGet]
		public async Task<IHttpActionResult> GetLayerProps([FromUri] string filename)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			var props = await AcadTask.Run(() => dwgService.GetLayerProps(filename));
			return Ok(props);
		}


		[Route("layers")]
		[HttpGet]
		public async Task<IHttpActionResult> GetLayers([FromUri] string filename)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			var layers = await AcadTask.Run(() => dwgService.GetLayers(filename));
			return Ok(layers);
		}


		[Route("linetypes")]
		[HttpGet]
		public async Task<IHttpActionResult> GetLinetypes([FromUri] string filename)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			var layers = await AcadTask.Run(() => dwgService.GetLinetypes(filename));
			return Ok(layers);
		}


		[Route("plotstyles")]
		[HttpGet]
		public async Task<IHttpActionResult> GetPlotStyles([FromUri] string filename)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			var layers = await AcadTask.Run(() => dwgService.GetPlotStyles(filename));
			return Ok(layers);
		}

		[Route("lineweights")]
		[HttpGet]
		public async Task<IHttpActionResult> GetLineWeights([FromUri] string filename)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			var layers = await AcadTask.Run(() => dwgService.GetLineWeights(filename));
			return Ok(layers);
		}


		[Route("measurement")]
		[HttpGet]
		public async Task<IHttpActionResult> GetMeasurement([FromUri] string filename)
		{
			// The int from GetDatabaseMeasurement is returned as is, with no mapping to names or
			// units here.
			int measurement = await AcadTask.Run(() => AcadApplication.GetDatabaseMeasurement(filename));

			return Ok(measurement);
		}


		[Route("insunit")]
		[HttpGet]
		public async Task<IHttpActionResult> GetInsUnit([FromUri] string filename)
		{
			// Same pattern as the measurement action: the raw int from GetDatabaseInsUnit is the
			// response body.
			int insUnit = await AcadTask.Run(() => AcadApplication.GetDatabaseInsUnit(filename));
			return Ok(insUnit);
		}

		[Route("color")]
		[HttpGet]
		public async Task<IHttpActionResult> GetColorFromString([FromUri] string colorname)
		{
			// The color name from the query string is passed through, and the string that
			// GetColorFromString builds is returned.
			string returnColor = await AcadTask.Run(() => AcadApplication.GetColorFromString(colorname));
			return Ok(returnColor);
		}


		[Route("elements")]
		[HttpGet]
		public async Task<IHttpActionResult> GetElements([FromUri] string filename)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			var elements = await AcadTask.Run(() => dwgService.GetElements(filename));
			return Ok(elements);
		}


		[Route("preview")]
		[HttpGet]
		public async Task<IHttpActionResult> GetPreviewImage([FromUri] string filename, [FromUri] int imageStyle, int imageSize)
		{

			// imageSize has no [FromUri], but Web API binds simple types such as int from the
			// query string anyway. The last two arguments are fixed at false and true for every
			// request; only filename, imageStyle and imageSize vary.
			var imageBytes = await AcadTask.Run(() => AcadApplication.GetDatabasePreview(filename, imageStyle, imageSize, false, true));
			return Ok(imageBytes);
		}

		[Route("assembly/properties")]
		[HttpPatch]
		public async Task<IHttpActionResult> GetAssemblyPreviewImage([FromBody] LoadAcadAssemblyRequest request)
		{

			// This PATCH action reads its request from the body and returns the AssemblyInsertData
			// built by GetAssemblyInsertData. The constants 1 and 100 are passed on every call,
			// together with request.AssemblyInsertInstructions. The loader is created inside the
			// lambda, so it is built as part of the work handed to AcadTask.Run.
			AssemblyInsertData assemblyInsertData = await AcadTask.Run(() =>
			{
				AcadAssemblyLoader assemblyLoader = new AcadAssemblyLoader();
				return assemblyLoader.GetAssemblyInsertData(request, 1, 100, request.AssemblyInsertInstructions);
			});

			return Ok(assemblyInsertData);
		}

		[Route("createpreview")]
		[HttpPatch]
		public async Task<IHttpActionResult> CreatePreviewImage([FromBody] LoadAcadBlockRequest request)
		{
			// The block request comes from the body, and whatever bytes GetPreviewImageBytes
			// returns are sent back without changes.
			var imageBytes = await AcadTask.Run(() => AcadApplication.GetPreviewImageBytes(request));
			return Ok(imageBytes);
		}


		[Route("blockinsertdata")]
		[HttpGet]
		public async Task<IHttpActionResult> GetBlockInsertData([FromUri] string blockname, [FromUri] string filename)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			// Called directly, not through AcadTask.Run, so this runs on the thread serving the
			// request.
			var retData = dwgService.GetBlockInsertDataFromInstance(blockname, filename);
			return Ok(retData);
		}

		[Route("blockinsertdata2")]
		[HttpGet]
		public async Task<IHttpActionResult> GetBlockInsertData2([FromUri] string blockname)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			// Uses the overload that takes only the block name; the service decides which drawing
			// it reads.
			var retData = dwgService.GetBlockInsertDataFromInstance(blockname);
			return Ok(retData);
		}


		[Route("drawinginsertdata")]
		[HttpGet]
		public async Task<IHttpActionResult> GetDrawingInsertData([FromUri] string filename)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			// Also called directly rather than through AcadTask.Run, and the result is typed as
			// BlockInsertData.
			BlockInsertData data = dwgService.GetBlockInsertDataFromDrawing(filename);
			return Ok(data);
		}

		[Route("checkIfSelfReferencedDwg")]
		[HttpGet]
		public async Task<IHttpActionResult> CheckIfSelfReferencedDwg([FromUri] string filename)
		{
			var isReferenced = await AcadTask.Run(() => AcadApplication.CheckIfDwgIsReferenced(filename));
			return Ok(isReferenced);
		}


		[Route("blocks/load")]
		[HttpPost]
		public async Task<IHttpActionResult> LoadBlock([FromBody] LoadAcadBlockRequest request)
		{
			// Returns 400 with Common.NO_ACTIVE_DRAWING before any loader is created, so nothing
			// is loaded when no document is active.
			if (!AcadApplication.IsDocumentActive)
			{
				return BadRequest(Common.NO_ACTIVE_DRAWING);
			}

			AcadBlockLoader blockLoader = new AcadBlockLoader();
			// The only difference from CopyBlock is this second argument: false here, true there.
			// Both use the same request type and the same loader.
			var data = await AcadTask.Run(() => blockLoader.LoadBlock(request, false));
			return Ok(data);
		}


		[Route("blocks/copy")]
		[HttpPost]
		public async Task<IHttpActionResult> CopyBlock([FromBody] LoadAcadBlockRequest request)
		{
			if (!AcadApplication.IsDocumentActive)
			{
				return BadRequest(Common.NO_ACTIVE_DRAWING);
			}

			AcadBlockLoader blockLoader = new AcadBlockLoader();
			// Same guard and loader as LoadBlock, with the flag set to true.
			var data = await AcadTask.Run(() => blockLoader.LoadBlock(request, true));
			return Ok(data);
		}

		[Route("palettearchive/load")]
		[HttpPost]
		public async Task<IHttpActionResult> LoadPaletteArchive([FromBody] LoadAcadPaletteRequest request)
		{
			// Unlike block loading, this action runs without checking for an active document.
			AcadPaletteArchiveLoader paletteLoader = new AcadPaletteArchiveLoader();
			var data = await AcadTask.Run(() => paletteLoader.LoadPaletteArchive(request));
			return Ok(data);
		}


		[Route("PalettePaths")]
		[HttpGet]
		public async Task<IHttpActionResult> GetPalettePaths()
		{
			// Called directly on the request thread; the palette file list goes back as returned.
			var paletteFiles = AcadApplication.GetAcadPaletteFiles();

			return Ok(paletteFiles);
		}

		[Route("AcadElementsFromToolPalette")]
		[HttpGet]
		public async Task<IHttpActionResult> AcadElementsFromToolPalette([FromUri] string filename)
		{
			var elements = await AcadTask.Run(() => AcadApplication.GetAcadElementsFromToolPalette(filename));
			return Ok(elements);
		}


		[Route("currentversion")]
		[HttpGet]
		public async Task<IHttpActionResult> GetCurrentVersion()
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			var version = await AcadTask.Run(() => dwgService.GetCurrentDwgVersion());
			return Ok(version);
		}

		[Route("AccThumbnail")]
		[HttpGet]
		public async Task<IHttpActionResult> AccGetThumbnail([FromUri] string filename)
		{
			// Called directly, without AcadTask.Run, and the bytes are returned unchanged.
			var bytes = AcadApplication.GetAccThumbnail(filename);
			return Ok(bytes);
		}


		[Route("thumbnails")]
		[HttpGet]
		public async Task<IHttpActionResult> GetThumbnails([FromUri] string filename)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			var thumbnails = await AcadTask.Run(() => dwgService.GetThumbNails(filename));
			return Ok(thumbnails);
		}


		[Route("thumbnail")]
		[HttpGet]
		public async Task<IHttpActionResult> GetThumbnail([FromUri] string filename, [FromUri] string blockname)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			var thumbnail = await AcadTask.Run(() => dwgService.GetThumbNail(filename, blockname));
			return Ok(thumbnail);
		}


		[Route("dynamicprops")]
		[HttpGet]
		public async Task<IHttpActionResult> GetDynamicProps([FromUri] string filename, [FromUri] string blockname)
		{
			if (filename == null)
				return null;

			AcadDrawingService dwgService = new AcadDrawingService();
			var props = await AcadTask.Run(() => dwgService.GetDynamicPropertiesFromInstance(filename, blockname));
			return Ok(props);
		}


		[Route("dynamicprops2")]
		[HttpGet]
		public async Task<IHttpActionResult> GetDynamicProps2([FromUri] string blockname)
		{
			AcadDrawingService dwgService = new AcadDrawingService();
			// Overload without a filename; otherwise the same as GetDynamicProps.
			var props = await AcadTask.Run(() => dwgService.GetDynamicPropertiesFromInstance(blockname));
			return Ok(props);
		}

		[Route("minimizewindow")]
		[HttpGet]
		public async Task<IHttpActionResult> MinimizeAsync()
		{
			return Ok(-1);
		}
		[Route("getwindowstate")]
		[HttpGet]
		public async Task<IHttpActionResult> GetWindowStateAsync([FromUri] int state)
		{
			// Any exception from GetWindowState is caught and turned into -1 with status 200, so
			// callers must read -1 as failure rather than look for an error status.
			try
			{
				int retState = await AcadTask.Run<int>(() => AcadApplication.GetWindowState());
				return Ok(retState);
			}
			catch
			{
				return Ok(-1);
			}
		}


		[Route("setwindowstate")]
		[HttpGet]
		public async Task<IHttpActionResult> SetWindowStateAsync([FromUri] int state)
		{

			bool wasSet = false;
			// A thrown exception ends as Ok(false), so callers get the same answer whether the
			// state was refused or the call failed.
			try
			{
				wasSet = await AcadTask.Run(() => AcadApplication.SetWindowState(state));
				return Ok(wasSet);
			}
			catch (Exception)
			{
				return Ok(false);
			}
		}


		[Route("LoadCIMTemplate")]
		[HttpGet]
		public async Task<IHttpActionResult> LoadCIMTemplate([FromUri] string appName, string filePath)
		{
			// The active-document check comes first. The database check below reads
			// MdiActiveDocument.Database, so it only runs once a document is reported active.
			if (!AcadApplication.IsDocumentActive)
			{
				return BadRequest(Common.NO_ACTIVE_DRAWING);
			}

			// A document that is open but whose database fails IsDatabaseForActiveDocument is
			// rejected with Common.WRONG_DBTYPE before LoadAssembly runs.
			if (!AcadApplication.IsDatabaseForActiveDocument(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database))
			{
				return BadRequest(Common.WRONG_DBTYPE);
			}

			// appName and filePath come from the query string and are passed through unchanged.
			var response = await AcadTask.Run(() => AcadApplication.LoadAssembly(appName, filePath));
			return Ok(response);
		}


		[Route("assembly/load")]
		[HttpPost]
		public async Task<IHttpActionResult> LoadAssembly([FromBody] LoadAcadAssemblyRequest request)
		{
			if (!AcadApplication.IsDocumentActive)
			{
				return BadRequest(Common.NO_ACTIVE_DRAWING);
			}

			// Same two guards, in the same order, as LoadCIMTemplate; the assembly loader is built
			// only after both pass.
			if (!AcadApplication.IsDatabaseForActiveDocument(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database))
			{
				return BadRequest(Common.WRONG_DBTYPE);
			}

			var response = await AcadTask.Run(() =>
			{
				AcadAssemblyLoader assemblyLoader = new AcadAssemblyLoader();
				return assemblyLoader.LoadAssembly(request);
			});
			return Ok(response);
		}

		[Route("commandmacro/load")]
		[HttpPost]
		public async Task<IHttpActionResult> LoadCommandMacro([FromBody] LoadAcadCommandMacroRequest request)
		{
			// Command macros need only an active document; the database check used for assemblies
			// and subassemblies is not applied.
			if (!AcadApplication.IsDocumentActive)
			{
				return BadRequest(Common.NO_ACTIVE_DRAWING);
			}

			var response = await AcadTask.Run(() =>
			{
				AcadCommandMacroLoader cmdMacroLoader = new AcadCommandMacroLoader();
				return cmdMacroLoader.LoadAcadCommandMacro(request);
			});
			return Ok(response);
		}


		[Route("subassembly/load")]
		[HttpPost]
		public async Task<IHttpActionResult> LoadSubassembly([FromBody] LoadAcadSubassemblyRequest request)
		{
			if (!AcadApplication.IsDocumentActive)
			{
				return BadRequest(Common.NO_ACTIVE_DRAWING);
			}

			// Subassembly loading uses both guards before creating its loader.
			if (!AcadApplication.IsDatabaseForActiveDocument(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database))
			{
				return BadRequest(Common.WRONG_DBTYPE);
			}

			var response = await AcadTask.Run(() =>
			{
				AcadSubassemblyLoader assemblyLoader = new AcadSubassemblyLoader();
				return assemblyLoader.LoadSubassembly(request);
			});
			return Ok(response);
		}

		[Route("loaddynamoscript")]
		[HttpGet]
		public async Task<IHttpActionResult> LoadAcadDynamoScript([FromUri] string filename)
		{
			if (!AcadApplication.IsDocumentActive)
			{
				return BadRequest(Common.NO_ACTIVE_DRAWING);
			}

			if (!AcadApplication.IsDatabaseForActiveDocument(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database))
			{
				return BadRequest(Common.WRONG_DBTYPE);
			}

			// Passes the filename to the GetActiveDocumentData overload; the parameterless call in
			// ActiveDocumentExists has no such guards.
			var data = await AcadTask.Run(() => AcadApplication.GetActiveDocumentData(filename));
			return Ok(data);
		}
	}
}
