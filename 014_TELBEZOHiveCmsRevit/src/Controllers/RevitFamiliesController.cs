/*
 * Exposes HTTP endpoints under api/revit/families for reading family data from a request, finding
 * a loaded family by name, and loading a family symbol. Each action builds a fresh builder or
 * loader from the current UI application and the shared file reader, awaits the work through
 * RevitTask.Run, and returns the result in a 200 response.
 */
using System;
using System.Threading.Tasks;
using System.Web.Http;
using TELBEZO.Hive.Cms.Revit.Extensions;
using TELBEZO.Hive.Cms.UI.Shared.Revit;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;
using TELBEZO.Revit.FileReader;
using TELBEZO.Revit.Shared.Tasks;

namespace TELBEZO.Hive.Cms.Revit.Controllers
{
    [RoutePrefix("api/revit/families")]
    public class RevitFamiliesController : ApiController
    {
        /// <summary>
        /// Created once per controller instance from Common.RevitDirPath and passed to every
        /// builder and loader this instance creates.
        /// </summary>
        private readonly RevitFileReadingFunctions _revitReadingFunctions;

        public RevitFamiliesController()
        {
            _revitReadingFunctions = new RevitFileReadingFunctions(Common.RevitDirPath);
        }
        
        [HttpPost]
        [Route("process")]
        public async Task<IHttpActionResult> ProcessAsync([FromBody] ProcessRevitFamilyRequest request)
        {
            // A missing request body reaches here as null and is rejected before any Revit work
            // starts.
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            var revitFamilyBuilder = new RevitFamilyBuilder(Common.GetUIApplication(), _revitReadingFunctions);
            var revitFamilyData = await RevitTask<RevitFamilyData>.Run(() => revitFamilyBuilder.GetDataFromFamilyFile(request));

            return Ok(revitFamilyData);            
        }

        [HttpGet]
        [Route("loaded")]
        public async Task<IHttpActionResult> LoadAsync([FromUri] string familyName)
        {
            var familyLoader = new RevitFamilyLoader(Common.GetUIApplication(), _revitReadingFunctions);

            var result = await RevitTask.Run(() => familyLoader.FindDocumentFamily(familyName));
            return Ok(result);
        }

        /// <summary>
        /// Shares its name with the GET action above; the verb and route keep them apart.
        /// </summary>
        [HttpPost]
        [Route("load")]
        public async Task<IHttpActionResult> LoadAsync([FromBody] LoadRevitFamilyRequest request)
        {
            var familyLoader = new RevitFamilyLoader(Common.GetUIApplication(), _revitReadingFunctions);

            var result = await RevitTask.Run(() => familyLoader.LoadDocumentFamilySymbol(request));
            return Ok(result);
        }
    }
}
