using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.ExceptionHandling;
using System.Web.Http.Results;
using TELBEZO.Client.Shared.Models;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// A Global Exception handler that returns our standard API Error.
    /// </summary>
    public class RevitGlobalExceptionHandler : ExceptionHandler
    {
        /// <summary>
        /// Handle Async and Return our standard API Error.
        /// </summary>
        /// <param name="context">The Exception Handler Context.</param>
        /// <param name="cancellationToken">The Cancellation Token.</param>
        /// <returns></returns>
        public override async Task HandleAsync(
            ExceptionHandlerContext context,
            CancellationToken cancellationToken)
        {
            // Without an exception no Result is set, so Web API keeps its default handling for
            // this context.
            if (context.Exception != null)
            {
                // Every exception maps to 500 whatever its type, with the body wrapped in the
                // shared TelbezoApiError model.
                var error = new TelbezoApiError(context.Exception);

                // CreateResponse is used so the body is formatted through the request's content
                // negotiation, not a fixed serializer.
                var response = context.Request.CreateResponse(HttpStatusCode.InternalServerError, error);
                context.Result = new ResponseMessageResult(response);
            }
        }
    }
}
