using System.Net.Http;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    /// <summary>
    /// Client for Feedback-related endpoints
    /// </summary>
    public class FeedbackClient : ClientBase, IFeedbackClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "Feedback".
        /// </summary>
        public FeedbackClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "Feedback")
        {
        }

        /// <summary>
        /// Asynchronously submits user feedback about the product
        /// </summary>
        /// <param name="request">Includes the subject and details of the users feedback</param>
        public async Task SubmitFeedbackAsync(SubmitFeedbackRequest request)
        {
            // This uses PUT, the same verb as the home tile update, not POST.
            var route = $"Feedback";
            // The request body is built from the subject and details carried in the request
            // object.
            var message = GetHttpRequestMessage(request);
            await message.SendCmsRequestAsync(HttpMethod.Put, route);
        }
    }
}
