/*
 * Exposes HTTP GET endpoints under api/design-application for querying and driving the running
 * AutoCAD session. Each action hands its work to AcadTask.Run and wraps the result in a 200
 * response through Ok. Only the version and culture actions catch exceptions, returning 400
 * responses that carry the exception message; the others let failures propagate to Web API.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using TELBEZO.Hive.Cms.Acad;
using TELBEZO.Hive.Cms.Acad.AcadCommonUtils;
using TELBEZO.Hive.Cms.Acad.Extensions;
using Autodesk.AutoCAD.ApplicationServices.Core;
using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.Acad.Controllers
{
    [RoutePrefix("api/design-application")]
    public class DesignApplicationController : ApiController
    {
        [HttpGet]
        [Route("")]
        public IHttpActionResult GetInfo()
        {
            // Returns the DesignApplication object held on Commands.ThisApp directly, without
            // going through AcadTask.
            return Ok(Commands.ThisApp.DesignApplication);
        }
        
        [HttpGet]
        [Route("new")]
        public async Task<IHttpActionResult> NewDrawingAsync()
        {
            var res = await AcadTask.Run(() => AcadApplicationExtensions.OpenDocument(null));
            
            return Ok(res);
        }
        
        [HttpGet]
        [Route("close")]
        public async Task<IHttpActionResult> CloseDrawingAsync()
        {
            var res = await AcadTask.Run(() => AcadApplicationExtensions.CloseActiveDrawing());
            
            return Ok(res);
        }
        
        [HttpGet]
        [Route("available")]
        public async Task<IHttpActionResult> AvailableAsync()
        {
            var res = await AcadTask.Run(() => AcadApplicationExtensions.IsDocumentActive());
            
            return Ok(res);
        }
        
        [HttpGet]
        [Route("ver")]
        public async Task<IHttpActionResult> VersionAsync()
        {
            try
            {
                // Checked first so that a missing application yields Common.NotRunningMessage
                // rather than whatever exception touching DocumentManager would raise.
                if (!Common.IsAppOpen())
                    return BadRequest(Common.NotRunningMessage);
                
                // The active drawing's name is read in its own AcadTask call and then passed as a
                // plain string to the version reader below.
                string fileName = await AcadTask.Run(() => Application.DocumentManager.MdiActiveDocument.Name);

                var ver = await AcadTask.Run(() => AcadApplicationExtensions.ReadDrawingFileVersion(fileName));
                
                return Ok(ver);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        [HttpGet]
        [Route("culture")]
        public async Task<IHttpActionResult> CultureAsync()
        {
            try
            {
                var res = await AcadTask.Run(() => AcadApplicationExtensions.GetCurrentCultureInAutoCAD());
                return Ok(res);
            }
            catch (Exception e) {
                return BadRequest(e.Message);
            }
        }
    }
}
