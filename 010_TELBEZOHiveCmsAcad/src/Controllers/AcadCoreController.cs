/*
 * Exposes AutoCAD operations as Web API POST routes under api/acad/core: loading core and Lisp
 * code, reading and writing system variables, opening a drawing and reading a drawing's content
 * properties. Each action passes its AutoCAD call to AcadTask.Run and awaits it before answering.
 * The actions share no state, and only the core load checks first for an active document.
 */
using TELBEZO.Hive.Cms.Acad.AcadCommonUtils;
using TELBEZO.Hive.Cms.Acad.Extensions;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using System;
using System.Threading.Tasks;
using System.Web.Http;
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace TELBEZO.Hive.Cms.Acad.Controllers
{
  [RoutePrefix("api/acad/core")]
  public class AcadCoreController : ApiController
  {
    [Route("load")]
    [HttpPost]
    public async Task<IHttpActionResult> LoadAcadCore([FromBody] LoadAcadCoreRequest request)
    {
      // When no document is active, replies 400 with the shared message before any work is queued.
      if (!AcadApplicationExtensions.IsDocumentActive())
        return (IHttpActionResult) this.BadRequest(Common.LoadCoreNotAllowedMessage);
      // The reply of 200 is sent only after the queued load completes.
      await AcadTask.Run((Action) (() => AcadApplicationExtensions.LoadAcadCore(request)));
      return (IHttpActionResult) this.Ok();
    }

    [Route("loadlisproutine")]
    [HttpPost]
    public async Task<IHttpActionResult> LoadAcadLispRoutine([FromBody] LoadAcadLispRequest request)
    {
      await AcadTask.Run((Action) (() => AcadApplicationExtensions.LoadAcadLisp(request)));
      return (IHttpActionResult) this.Ok();
    }

    [Route("secureload")]
    [HttpPost]
    public async Task<IHttpActionResult> GetSecureLoad()
    {
      // The system variable comes back as an object and is unboxed as short, so the reply body is
      // that number.
      return (IHttpActionResult) this.Ok<short>(await AcadTask.Run<short>((Func<short>) (() => (short) AcadApplication.GetSystemVariable("SECURELOAD"))));
    }

    [Route("gettrustedlocations")]
    [HttpPost]
    public async Task<IHttpActionResult> GetTrustedLocations()
    {
      return (IHttpActionResult) this.Ok<string>(await AcadTask.Run<string>((Func<string>) (() => (string) AcadApplication.GetSystemVariable("TRUSTEDPATHS"))));
    }

    [Route("addtrustedlocations")]
    [HttpPost]
    public async Task<IHttpActionResult> LoadDrawingTemplate([FromBody] string path)
    {
      // The posted string becomes the whole TRUSTEDPATHS value.
      await AcadTask.Run((Action) (() => AcadApplication.SetSystemVariable("TRUSTEDPATHS", (object) path)));
      return (IHttpActionResult) this.Ok();
    }

    [Route("drawingtemplate/load")]
    [HttpPost]
    public async Task<IHttpActionResult> LoadDrawingTemplate([FromBody] LoadAcadCoreRequest request)
    {
      // The bool from OpenDocument is awaited but not returned, so the reply is 200 either way.
      await AcadTask.Run<bool>((Func<bool>) (() => AcadApplicationExtensions.OpenDocument(request.FilePath)));
      return (IHttpActionResult) this.Ok();
    }

    [Route("sheetsetprop")]
    [HttpPost]
    public async Task<IHttpActionResult> GetSheetSetProperties([FromBody] string filePath)
    {
      // The property object found for the posted path is sent back as the reply body.
      ContentProperty property = await AcadTask.Run<ContentProperty>((Func<ContentProperty>) (() => AcadApplicationExtensions.GetDwgContentProperty(filePath)));
      return (IHttpActionResult) this.Ok<ContentProperty>(property);
    }
  }
}
