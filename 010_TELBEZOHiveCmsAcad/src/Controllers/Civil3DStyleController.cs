/*
 * Exposes two POST endpoints under api/c3d/styles that pass Civil 3D style requests to
 * Civil3DStyleBuilder, which does the work. The "process" action forwards its request straight to
 * InsertC3DStyle. The "load" action first checks for an active document and a Civil document, then
 * calls LoadC3DStyle. Both actions run the builder call through AcadCommonUtils.AcadTask.Run and
 * return its result as 200 OK.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using TELBEZO.Hive.Cms.Acad.Classes;
using TELBEZO.Hive.Cms.Acad.Extensions;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Extensions;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using System;
using System.Threading.Tasks;
using System.Web.Http;

namespace TELBEZO.Hive.Cms.Acad.Controllers
{
    [RoutePrefix("api/c3d/styles")]
    public class Civil3DStyleController : ApiController
    {
        [HttpPost]
        [Route("process")]                                                      // This processes the civil 3d styles and inserts them into the project
        public async Task<IHttpActionResult> ProcessC3DStylesAsync([FromBody] ProcessC3DStyleRequest request)
        {
            // The request goes to the builder without the document checks that the load action
            // makes.
            var response = await AcadCommonUtils.AcadTask.Run(() =>
            {
                return Civil3DStyleBuilder.InsertC3DStyle(request);
            });

            return Ok(response);
        }

        [HttpPost]
        [Route("load")]
        public async Task<IHttpActionResult> LoadC3DStyleAsync([FromBody] LoadC3DStyleRequest request)
        {
            // The check order matters: the Civil check below reads MdiActiveDocument, so an active
            // document must be confirmed first, or the request is rejected with 400.
            if (!AcadApplicationExtensions.IsDocumentActive())
            {
                return BadRequest(Common.AutoCAD_is_not_running);
            }

            if (!Application.DocumentManager.MdiActiveDocument.Database.IsValidCivilDocument())
            {
                return BadRequest(Common.AutoCAD_Civil_3D_is_not_running);
            }

            // Reached only when both checks pass.
            var response = await AcadCommonUtils.AcadTask.Run(() =>
            {
                return Civil3DStyleBuilder.LoadC3DStyle(request);
            });

            return Ok(response);
        }
    }
}
