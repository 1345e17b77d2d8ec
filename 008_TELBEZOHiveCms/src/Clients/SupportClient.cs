/*
 * Submits a support ticket by encoding the current user, the product key, the running design
 * application and the request's fields into the query string of the support-center address, then
 * POSTing to that URL with no body. Each SubmitAsync call rebuilds the URL from the settings
 * value, so earlier calls leave nothing behind. Revit sessions get one set of trailing fields and
 * every other session gets the website set.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using TELBEZO.Authentication;
using TELBEZO.Authentication.Data;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.Clients
{
    /// <summary>
    /// Client for Support (submitting feedback and issues) endpoints.
    /// </summary>
    public class SupportClient : ISupportClient
    {
        /// <summary>
        /// Holds only the URL built by the latest SubmitAsync call; nothing else reads it.
        /// </summary>
        private string _supportBaseUrl;
        private readonly IAuthenticationTools _authenticationTools;
        private readonly IDesignApplicationManager _designApplicationManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="SupportClient"/> class.
        /// </summary>
        /// <param name="authenticationTools">The authentication tools.</param>
        /// <param name="designApplicationManager">The design application manager.</param>
        public SupportClient(
            IAuthenticationTools authenticationTools,
            IDesignApplicationManager designApplicationManager)
        {
            // Set the tools
            _authenticationTools = authenticationTools;
            _designApplicationManager = designApplicationManager;
        }

        /// <summary>
        /// Submits a ticket to the support desk about an issue or feedback.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The asynchronous task.</returns>
        public async Task SubmitAsync(SubmitSupportRequest request)
        {
            var productKey = _authenticationTools.Configuration.ProductKey;
            var user = await _authenticationTools.GetCurrentUserAsync();

            var appType = _designApplicationManager.GetCurrentApplicationType();
            // A null application type counts as not Revit, so the website fields are used.
            var isRevit = appType.HasValue && appType == DesignApplicationType.Revit;

            _supportBaseUrl = Properties.Settings.Default.SUPPORT_CENTER_ADDRESS;
            // The setting is joined directly with no separator, so it must already end with what
            // comes before the first parameter. Each product flag is 1 only on an exact,
            // case-sensitive key match: key "drafting" gives
            // ConstructionSpecifications=0&TELBEZODrafting=1, and the other product flags are 0.
            _supportBaseUrl += $"ConstructionSpecifications={(productKey == "cms" ? 1 : 0)}";
            _supportBaseUrl += $"&TELBEZODrafting={(productKey == "drafting" ? 1 : 0)}";
            _supportBaseUrl += $"&BIM360={(request.IssueType == FeedbackType.BIM360Issue ? 1 : 0)}";
            _supportBaseUrl += $"&CADToolkit={(productKey == "acad" ? 1 : 0)}";
            _supportBaseUrl += $"&UniversalFileConverter={(productKey == "pdf" ? 1 : 0)}";
            // This flag depends on the callback number being non-empty, not on the issue type.
            _supportBaseUrl += $"&GeneralSupport={(!string.IsNullOrEmpty(request.CallBackNumber) ? 1 : 0)}";
            _supportBaseUrl += $"&FunctionalityIssue={(request.IssueType == FeedbackType.Issue ? 1 : 0)}";
            _supportBaseUrl += $"&FeatureRequest={(request.IssueType == FeedbackType.Feedback ? 1 : 0)}";
            // Encoding keeps a value containing "&" or "=" from splitting into extra parameters;
            // the space in the full name becomes "+".
            _supportBaseUrl += $"&Email={WebUtility.UrlEncode(user.Email)}";
            _supportBaseUrl += $"&Name={WebUtility.UrlEncode($"{user.UserFirstName} {user.UserLastName}")}";
            _supportBaseUrl += $"&PhoneNumber={WebUtility.UrlEncode(request.CallBackNumber)}";
            _supportBaseUrl += $"&Subject={WebUtility.UrlEncode(request.Subject)}";

            // Only one of the two field groups is appended, never both.
            if (isRevit)
            {
                // Revit-specific fields
                _supportBaseUrl += $"&MasterFormat=1";
                _supportBaseUrl += $"&ProductState={WebUtility.UrlEncode(request.ProductState)}";
                _supportBaseUrl += $"&ProductVersion={WebUtility.UrlEncode(request.ProductVersion)}";
                _supportBaseUrl += $"&SubmitFeedback=Submit";
                _supportBaseUrl += $"&p15=1";
            }
            else
            {
                // Website-specific fields
                _supportBaseUrl += $"&Desc={WebUtility.UrlEncode(request.Description)}";
                _supportBaseUrl += $"&Inputvalues=Submit";
                _supportBaseUrl += $"&p=1";
            }

            // This setting is process-wide and affects every later connection, not just this
            // request.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            HttpClient client = new HttpClient();
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, _supportBaseUrl);
            // The response is not read, so a non-success status does not raise an error here;
            // network failures still throw.
            await client.SendAsync(message);
        }
    }
}
