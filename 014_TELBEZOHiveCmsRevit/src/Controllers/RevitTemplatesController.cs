/*
 * Exposes a POST endpoint that passes a Revit template path on to an external event.
 */
using TELBEZO.Hive.Cms.Revit.Classes;
using TELBEZO.Revit.Shared.Tasks;
using System;
using System.Threading.Tasks;
using System.Web.Http;

namespace TELBEZO.Hive.Cms.Revit.Controllers
{
    [RoutePrefix("api/revit/templates")]
    public class RevitTemplatesController : ApiController
    {
        [HttpPost]
        [Route("open")]
        public async Task<IHttpActionResult> OpenAsync([FromBody] string revitTemplateFilePath)
        {
            await RevitTask.Run(() =>
            {
                // The path is stored in shared static state before Raise, because the handler runs
                // later. Ok returns without waiting for it.
                Common.RevitTemplateFilePath = revitTemplateFilePath;
                return App.MyExternalEvent.Raise();
            });
            return Ok();
        }
    }
}
