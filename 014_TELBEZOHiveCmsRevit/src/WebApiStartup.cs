/*
 * Configures an OWIN Web API host that routes by attributes on controllers and replaces the
 * default exception handling service with RevitGlobalExceptionHandler before the pipeline is
 * registered.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.ExceptionHandling;
using System.Web.Http.Filters;
using Owin;

namespace TELBEZO.Hive.Cms.Revit
{
    public class WebApiStartup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            HttpConfiguration config = new HttpConfiguration();
            config.MapHttpAttributeRoutes();

            config.Services.Replace(typeof(IExceptionHandler), new RevitGlobalExceptionHandler());

            appBuilder.UseWebApi(config);
        }
    }
}
