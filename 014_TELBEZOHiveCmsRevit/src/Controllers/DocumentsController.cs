using Autodesk.Revit.DB;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Revit.FileReader;
using TELBEZO.Revit.Shared.Tasks;

using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Web.Http;
using System.Windows;
using TELBEZO.Hive.Cms.Revit.Extensions;
using static TELBEZO.Hive.Cms.Revit.DocumentUtils;

namespace TELBEZO.Hive.Cms.Revit.Controllers
{
	/// <summary>
	/// The DocumentsController class for interacting with open Revit documents.
	/// </summary>
	/// <seealso cref="System.Web.Http.ApiController" />
	[RoutePrefix("api/revit/documents")]
	public class DocumentsController : ApiController
	{
		#region Fields
		private readonly RevitFileReadingFunctions fileReadingFunctions;
		#endregion

		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DocumentsController()
		{
			// A single reader instance is built per controller and shared by the unit,
			// active-document and script actions below.
			fileReadingFunctions = new RevitFileReadingFunctions("");
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns an object information about the current active document.
		/// </summary>
		/// <returns>IHttpActionResult.</returns>
		[Route("active")]
		[HttpGet]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IHttpActionResult ActiveDocumentExists()
		{
			var result = Common.GetUIApplication().GetActiveRevitDocumentData(fileReadingFunctions);
			return Ok(result);
		}

		/// <summary>
		/// Gets the units of a Revit document
		/// </summary>
		/// <param name="filePath">The Revit file path.</param>
		/// <returns>DisplayUnit.</returns>
		[Route("unit")]
		[HttpGet]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<IHttpActionResult> GetUnitsAsync([FromUri] string filePath)
		{
			// Units are read from the file at filePath, which need not be the active document.
			var displayUnit = await RevitTask.Run(() => DocumentUtils.ReadDisplayUnit(Common.GetUIApplication().Application, filePath, fileReadingFunctions));
			return Ok(displayUnit);
		}

		/// <summary>
		/// Opens a Revit file.
		/// </summary>
		/// <param name="filePath">The Revit file path.</param>
		/// <returns>IHttpActionResult.</returns>
		[Route("open")]
		[HttpPost]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<IHttpActionResult> OpenFileAsync([FromBody] string filePath)
		{
			// The await completes only after the queued open has run, so Ok is sent once the open
			// call has returned.
			await RevitTask.Run(() => DocumentUtils.OpenDocumentSafely(Common.GetUIApplication(), filePath));
			return Ok();
		}

		/// <summary>
		/// Opens a Revit file with external event
		/// </summary>
		/// <param name="filePath">The Revit file path.</param>
		/// <returns>IHttpActionResult.</returns>
		[Route("openexternal")]
		[HttpPost]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<IHttpActionResult> OpenFileWithExtEventAsync([FromBody] string filePath)
		{
			// Passes the Application rather than the UIApplication, unlike the direct open; the
			// file is opened through the host's external event instead of in this call.
			await RevitTask.Run(() => DocumentUtils.QueueDocumentOpen(Common.GetUIApplication().Application, filePath));
			return Ok();
		}

		/// <summary>
		/// Returns an object information about the current active document.
		/// </summary>
		/// <returns>IHttpActionResult.</returns>
		[Route("loaddynamoscript")]
		[HttpPost]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<IHttpActionResult> LoadDynamoScriptAsync([FromBody] string filePath)
		{
			// Without an active UI document nothing is loaded and 200 is returned with an empty
			// body, so callers cannot tell this case apart from a successful load by status alone.
			if (Common.GetUIApplication().ActiveUIDocument == null)
			{
				return Ok();
			}
			// Unlike the check above, the load itself is queued through RevitTask and its result
			// is returned to the caller.
			var result = await RevitTask.Run(() => DocumentUtils.LoadDynamoScript(fileReadingFunctions, filePath));
			return Ok(result);
		}
		#endregion
	}
}
