/*
 * Exposes Revit project operations over HTTP under api/revit/projects. Each action fetches the
 * current document, UI document or application from Common, builds a helper around it, hands the
 * work to RevitTask.Run, awaits it and returns Ok with any result. The one
 * RevitFileReadingFunctions built in the constructor is shared by the actions that read files,
 * while the other helpers are created per request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using Autodesk.Revit.DB;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Revit.FileReader;
using TELBEZO.Revit.Shared.Tasks;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;

namespace TELBEZO.Hive.Cms.Revit.Controllers
{
    [RoutePrefix("api/revit/projects")]
    public class RevitProjectsController : ApiController
    {
        private readonly RevitFileReadingFunctions revitFileReader;
        
        public RevitProjectsController()
        {
            // Built once per controller instance with 5 * 1000 = 5000 as its argument, then shared
            // by GetElementsAsync, the close-views action and ProcessElementsAsync.
            revitFileReader = new RevitFileReadingFunctions(5 * 1000);
        }

        [HttpGet]
        [Route("elements")]
        public async Task<IHttpActionResult> GetElementsAsync()
        {
            var document = Common.GetDocument();
            var revitProjectDocumentService = new RevitProjectDocumentService(document, revitFileReader);
            // GetData runs inside RevitTask.Run, and the awaited enumerable becomes the response
            // body.
            var result = await RevitTask<IEnumerable<RevitElementData>>.Run(() => revitProjectDocumentService.GetData());
            return Ok(result);
        }

        [HttpPost]
        [Route("elements/vports")]
        public async Task<IHttpActionResult> GetViewsFromSheetAsync([FromBody]LoadRevitProjectElementRequest request)
        {
            var document = Common.GetUidocument();
            var projectElementLoader = new RevitProjectElementLoader(document);
            // The vports and load actions both build the loader from the UI document and take the
            // same request type. This one calls LoadViewElements, while the next calls
            // LoadElement.
            var result = await RevitTask.Run(() => projectElementLoader.LoadViewElements(request));
            return Ok(result);
        }

        [HttpPost]
        [Route("elements/load")]
        public async Task<IHttpActionResult> LoadElementsAsync([FromBody]LoadRevitProjectElementRequest request)
        {
            var document = Common.GetUidocument();
            var projectElementLoader = new RevitProjectElementLoader(document);
            var result = await RevitTask.Run(() => projectElementLoader.LoadElement(request));
            return Ok(result);
        }

        [HttpPost]
        [Route("close-views")]
        public async Task<IHttpActionResult> LoadElementsAsync([FromBody]List<int> openViewIds)
        {
            // With no ids or no active UI document, it returns Ok without doing any work, so the
            // caller sees success either way.
            if (openViewIds == null || !openViewIds.Any() || Common.GetUiApplication().ActiveUIDocument == null)
            {
                return Ok();
            }

            // ActiveUIDocument is read again here and inside the lambda rather than kept in a
            // local.
            var projectDocumentService = new RevitProjectDocumentService(Common.GetUiApplication().ActiveUIDocument.Document, revitFileReader);
            await RevitTask.Run(() => 
                projectDocumentService.CloseUiView(Common.GetUiApplication().ActiveUIDocument, openViewIds));
            
            return Ok();
        }

        [HttpPost]
        [Route("open")]
        public async Task<IHttpActionResult> OpenAsync([FromBody]OpenRevitProjectFileRequest request)
        {
            // The request must be stored first, because Raise takes no arguments. Whatever handles
            // App.ExternalEvent has to read the data back from Common.
            Common.SetOpenData(request);
            await RevitTask.Run(() =>
                App.ExternalEvent.Raise());
            return Ok();
        }

        [HttpPost]
        [Route("elements/process")]
        public async Task<IHttpActionResult> ProcessElementsAsync([FromBody]ProcessRevitProjectElementRequest request)
        {
            var restGroupDocument = Common.GetRestDocument();
            // The factory wraps the rest document and the application. The builder combines it
            // with the shared file reader to produce element data for the request.
            var containerProjectFactory = new RevitContainerProjectFactory(restGroupDocument, Common.GetUiApplication().Application);
            var revitProjectElementBuilder = new RevitProjectElementBuilder(Common.GetUiApplication().Application, 
                revitFileReader, 
                containerProjectFactory);

            var result = await RevitTask<RevitProjectElementData>.Run(() =>
                revitProjectElementBuilder.GetProjectElementData(request));
            return Ok(result);
        }
    }
}
