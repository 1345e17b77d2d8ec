/*
 * Builds a Web API configuration for an OWIN pipeline, mapping attribute routes and swapping in a
 * custom global exception handler, then attaches it to the app.
 */
using TELBEZO.Hive.Cms.Acad;
using Owin;
using System.Web.Http;
using System.Web.Http.ExceptionHandling;

namespace TELBEZO.Hive.Cms
{
    public class WebApiStartup
    {
        public void Configuration( IAppBuilder appBuilder)
        {
            HttpConfiguration httpConfiguration = new HttpConfiguration();
            httpConfiguration.MapHttpAttributeRoutes();
            httpConfiguration.Services.Replace( typeof( IExceptionHandler), new AcadGlobalExceptionHandler());
            // Finalizes routes and services before the pipeline begins serving requests.
            httpConfiguration.EnsureInitialized();
            appBuilder.UseWebApi( httpConfiguration);
        }
    }
}
