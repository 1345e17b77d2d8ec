using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using System.Net.Http;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Acad
{
    /// <summary>
    /// Client for the local endpoint of HIVE CMS (TELBEZO.CMS.exe, whose process id gives the port). It
    /// posts this application's details to announce itself or withdraw.
    /// </summary>
    public class HiveCmsService
    {
        private readonly HttpClient _HttpClient;
        private readonly DesignApplicationData _DesignApplication;

        public HiveCmsService(DesignApplicationData designApplication)
        {
            _DesignApplication = designApplication ?? throw new System.ArgumentNullException(nameof(designApplication));
            // A zero or negative port leaves _HttpClient null, and any later register or
            // unregister call then does nothing.
            var port = HiveCmsServiceHelper.ProcessToPortConverter(HiveCmsServiceHelper.FindUserProcessId("TELBEZO.CMS"));
            if (port > 0)
                _HttpClient = new HttpClient() { BaseAddress = new System.Uri($"http://localhost:{port}") };
        }

        public async Task RegisterAsync()
        {
            if (_HttpClient == null)
                return;
            // The response status is not checked, so a refused registration goes unnoticed.
            var response = await _HttpClient.PostAsJsonAsync("Register", _DesignApplication);
        }

        public async Task UnRegisterAsync()
        {
            if (_HttpClient == null)
                return;
            var response = await _HttpClient.PostAsJsonAsync("UnRegister", _DesignApplication);
        }
    }
}
