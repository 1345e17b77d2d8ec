/*
 * Exposes two GET endpoints under api/design-application: one returns the design application data
 * from the running App instance, and the other reports whether Revit has an open active document.
 */
using Autodesk.Revit.UI;

using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Revit.Configuration;
using TELBEZO.Revit.Shared.Tasks;

using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Web.Http;
using System.Windows;

namespace TELBEZO.Hive.Cms.Revit.Controllers
{
	[RoutePrefix("api/design-application")]
	public class DesignApplicationController : ApiController
	{
		#region Methods
		[Route("")]
		[HttpGet]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IHttpActionResult GetInfo()
		{
			return Ok(App.Instance.GetDesignApplicationData());
		}

		[Route("available")]
		[HttpGet]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<IHttpActionResult> AvailableAsync()
		{
			// Runs the check through RevitTask.Run. The result is true only when both the active
			// UI document and its Document are non-null.
			var result = await RevitTask.Run(() => Common.GetUIApplication().ActiveUIDocument != null && Common.GetUIApplication().ActiveUIDocument.Document != null);
			return Ok(result);
		}
		#endregion
	}
}
