using System.Linq;
using System.Web.Http;
using TELBEZO.Hive.Cms.Resources;
using TELBEZO.Hive.Cms.Services.Authorization;
using Owin;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// holds the logic used when the Web API project is starting
    /// </summary>
    public class WebApiStartup
    {
        /// <summary>
        /// This method is called when the Web API project is starting
        /// </summary>
        /// <param name="appBuilder">the application builder used to set up the Web API</param>
        public void Configuration(IAppBuilder appBuilder)
        {
            // Configure Web API for self-host.
            HttpConfiguration config = new HttpConfiguration();

            // Add token authentication to HTTP pipeline
            config.Filters.Add(MyApiTokenAuthenticationMediator.Instance);

            // Configure HTTP API routes
            config.Routes.MapHttpRoute(
                name: WebApiResources.V1,
                routeTemplate: $"{WebApiResources.V1}/{{controller}}/{{id}}",
                defaults: new { id = RouteParameter.Optional });


            // Configure output format
            var appXmlType = config.Formatters.XmlFormatter.SupportedMediaTypes.FirstOrDefault(t => t.MediaType == @"application/xml");
            // Removing application/xml from the XML formatter means a client asking for that type
            // is not answered with XML, so the JSON formatter added below is used.
            _ = config.Formatters.XmlFormatter.SupportedMediaTypes.Remove(appXmlType);
            
            // Configure all text output as Json
            config.Formatters.Add(new CustomJsonFormatter(new CustomJsonFormatterSettings { IS_CAMEL_CASE_PROPERTIES = true }));

            // The filter, route and formatter changes must all be made on config before this call,
            // since this is the point where the configuration is handed to the OWIN pipeline.
            _ = appBuilder.UseWebApi(config);
        }
    }
}
