/*
 * Sends the design application data as JSON to a local HTTP endpoint to register or unregister it.
 * The port comes from a helper that maps a found process to a number, and when that number is not
 * positive every call returns without sending anything.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.Revit
{
    public class HiveCmsService
    {
        /// <summary>
        /// A null designApplication throws before any process lookup takes place.
        /// </summary>
        public HiveCmsService(DesignApplicationData designApplication)
        {
            _designApplication = designApplication
                ?? throw new ArgumentNullException($"{nameof(designApplication)}");

            // The port is worked out from the process ID of HIVE CMS (TELBEZO.CMS.exe); a result of
            // zero or less leaves the client null and switches the service off.
            var processId = HiveCmsServiceHelper
                .ProcessToPortConverter(HiveCmsServiceHelper.FindUserProcessId(processName: "TELBEZO.CMS"));

            if (processId > 0)
            {
                _client = new HttpClient
                {
                    BaseAddress = new Uri($"http://localhost:{processId}/hive-cms.web/v1/RevitProcessHandle/")
                };
            }
        }

        public async Task RegisterAsync()
        {
            if (_client is null)
            {
                return;
            }

            // The base address ends in a slash, so "Register" resolves to
            // …/RevitProcessHandle/Register. The response status is not inspected.
            await _client.PostAsJsonAsync("Register", _designApplication);
        }

        public async Task UnRegisterAsync()
        {
            if (_client is null)
            {
                return;
            }

            await _client.PostAsJsonAsync("UnRegister", _designApplication);
        }

        /// <summary>
        /// Null when no positive port was found, which is why each method checks it first.
        /// </summary>
        private readonly HttpClient _client;
        private readonly DesignApplicationData _designApplication;
    }
}
