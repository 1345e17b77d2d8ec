/*
 * Builds a Web API configuration from attribute-routed controllers, replaces its
 * unhandled-exception handler with RevitGlobalExceptionHandler, and attaches it to the OWIN
 * pipeline.
 */
using Owin;
using System.Web.Http;
using System.Web.Http.ExceptionHandling;

namespace TELBEZO.Hive.Cms.Revit
{
    public class WebApiStartup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            var _httpConfiguration = new HttpConfiguration();

            _httpConfiguration.MapHttpAttributeRoutes();
            _httpConfiguration.Services.Replace(typeof(IExceptionHandler), new RevitGlobalExceptionHandler());
            appBuilder.UseWebApi(_httpConfiguration);
        }
    }
}
