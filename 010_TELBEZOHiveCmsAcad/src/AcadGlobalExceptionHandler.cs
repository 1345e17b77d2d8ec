/*
 * Turns any unhandled Web API exception into a 500 response whose body is a TelbezoApiError built
 * from it.
 */
using TELBEZO.Client.Shared.Models;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.ExceptionHandling;
using System.Web.Http.Results;

namespace TELBEZO.Hive.Cms.Acad
{
  public class AcadGlobalExceptionHandler : ExceptionHandler
  {
    public override async Task HandleAsync(ExceptionHandlerContext context, CancellationToken cancellationToken)
    {
      // With no exception on the context, the default result is left in place.
      if (context.Exception != null)
      {
        var telbezoError = new TelbezoApiError(context.Exception);
        var response = context.Request.CreateResponse(HttpStatusCode.InternalServerError, telbezoError);
        context.Result = new ResponseMessageResult(response);
      }

      return;
    }
  }
}
