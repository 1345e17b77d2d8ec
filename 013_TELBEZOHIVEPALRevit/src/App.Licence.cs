using System;
using System.Net.Http;
using System.Threading.Tasks;
using TELBEZO.PAL.CommonSettings;

namespace TELBEZO.HIVE.PAL.Revit
{
    public partial class App
    {
        /// <summary>
        /// Asks the licensing service whether the organisation's subscription exists and is enabled: a body of true or
        /// false. Anything else, or no answer, is no.
        /// </summary>
        internal static async Task<bool> CheckSubscriptionWebRequest(string orgId)
        {
            var endpoint = $"{TELBEZO.PAL.Shared.FormatUri.BaseUri("Base", "absapi", "App")}/Licensing/CheckSubscriptionAsync?orgId={orgId}";
            try
            {
                using (var httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(45) })
                using (var result = await httpClient.GetAsync(endpoint))
                {
                    return result.IsSuccessStatusCode && bool.TryParse(await result.Content.ReadAsStringAsync(), out bool valid) && valid;
                }
            }
            catch (Exception ex)
            {
                MyLogger.GetInstance().AddToLog("Subscription check: " + ex.Message, true, false);
                return false;
            }
        }
    }

    /// <summary>
    /// The PAL licence of this machine: the organisation that the PAL service settings name. Its format is valid when
    /// that is an organisation's id (a GUID other than the empty one).
    /// </summary>
    internal class LicenseInfo
    {
        public LicenseInfo()
        {
            Guid organizationId = new ServiceSettings().Id;
            CurrentLicense = new License { OrganizationId = organizationId == Guid.Empty ? null : organizationId.ToString() };
        }

        public License CurrentLicense { get; }

        public bool IsValidFormat => Guid.TryParse(CurrentLicense.OrganizationId, out Guid id) && id != Guid.Empty;

        internal class License
        {
            public string OrganizationId { get; set; }
        }
    }
}
