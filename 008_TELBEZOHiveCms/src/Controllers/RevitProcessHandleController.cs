using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.Controllers
{
    /// <summary>
    /// Where the design-application add-ins announce themselves to the program: they POST their
    /// DesignApplicationData (JSON) to Register when they start and to UnRegister when they stop.
    /// The Revit add-in (014) posts to {WebApiResources.V1}/RevitProcessHandle/Register|UnRegister,
    /// the AutoCAD add-in (010) to /Register|UnRegister at the root; WebApiStartup routes both here.
    /// </summary>
    public class RevitProcessHandleController : ApiController
    {
        private readonly IDesignApplicationManager _designApplicationManager;

        /// <summary>
        /// The one Web API's default activator uses: the manager is the one set in
        /// WebApiStartup.DesignApplicationManager where the program starts.
        /// </summary>
        public RevitProcessHandleController()
            : this(WebApiStartup.DesignApplicationManager)
        {
        }

        public RevitProcessHandleController(IDesignApplicationManager designApplicationManager)
        {
            _designApplicationManager = designApplicationManager;
        }

        /// <summary>
        /// Registers the program with the manager, and its proxy. A process already registered (by
        /// an earlier post or by the scanner) is not added twice.
        /// </summary>
        [HttpPost]
        public async Task<IHttpActionResult> Register([FromBody] DesignApplicationData designApplicationData)
        {
            if (designApplicationData == null)
                return BadRequest("A DesignApplicationData body is required.");
            if (_designApplicationManager == null)
                return InternalServerError(new InvalidOperationException("No design-application manager was set."));

            lock (_designApplicationManager.SyncLock)
            {
                if (_designApplicationManager.DesignApplications.Any(da => da.Data != null && da.Data.ProcessId == designApplicationData.ProcessId))
                    return Ok();
            }

            await _designApplicationManager.AddAsync(designApplicationData);
            // The proxy that content is opened through (FindCompatibleDesignApplication).
            _designApplicationManager.Add(DesignApplication.DesignApplication.ForProgram(designApplicationData, new Logger()));
            return Ok();
        }

        /// <summary>
        /// Drops the registered entries and the proxy of the posted program's process.
        /// </summary>
        [HttpPost]
        public IHttpActionResult UnRegister([FromBody] DesignApplicationData designApplicationData)
        {
            if (designApplicationData == null)
                return BadRequest("A DesignApplicationData body is required.");
            if (_designApplicationManager == null)
                return InternalServerError(new InvalidOperationException("No design-application manager was set."));

            UI.Shared.Models.DesignApplication[] entries;
            lock (_designApplicationManager.SyncLock)
            {
                entries = _designApplicationManager.DesignApplications
                    .Where(da => da.Data != null && da.Data.ProcessId == designApplicationData.ProcessId)
                    .ToArray();
            }

            foreach (var entry in entries)
                _designApplicationManager.Remove(entry);
            foreach (var proxy in _designApplicationManager.AvailableDesignApplications.Where(da => da.ProcessId == designApplicationData.ProcessId).ToList())
                _designApplicationManager.Remove(proxy);
            return Ok();
        }
    }
}
