using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace TELBEZO.Hive.Cms.Services.Authorization
{
    /// <summary>
    /// Guards the program's local Web API: a request must carry the program's token in the
    /// <see cref="TokenHeaderName"/> header, or it is answered 401 without reaching the controller.
    /// While the program has no token set (<see cref="Token"/> empty), every request passes.
    /// </summary>
    public class MyApiTokenAuthenticationMediator : ActionFilterAttribute
    {
        /// <summary>
        /// The header the caller puts the token in.
        /// </summary>
        public const string TokenHeaderName = "X-Hive-Cms-Token";

        /// <summary>
        /// The one filter the Web API configuration adds.
        /// </summary>
        public static MyApiTokenAuthenticationMediator Instance { get; } = new MyApiTokenAuthenticationMediator();

        /// <summary>
        /// The program's token; null or empty switches the check off.
        /// </summary>
        public string Token { get; set; }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            if (actionContext == null)
            {
                throw new ArgumentNullException(nameof(actionContext));
            }

            if (!IsAuthorized(actionContext.Request))
            {
                actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.Unauthorized, "Invalid or missing API token.");
                return;
            }

            base.OnActionExecuting(actionContext);
        }

        /// <summary>
        /// Whether the request's token header matches the program's token (ordinal comparison).
        /// </summary>
        public bool IsAuthorized(HttpRequestMessage request)
        {
            var token = Token;
            if (string.IsNullOrEmpty(token))
            {
                return true;
            }

            if (request == null || !request.Headers.TryGetValues(TokenHeaderName, out var values))
            {
                return false;
            }

            return values.Any(v => string.Equals(v?.Trim(), token, StringComparison.Ordinal));
        }
    }
}
