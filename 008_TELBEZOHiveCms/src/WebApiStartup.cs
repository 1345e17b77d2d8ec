using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using TELBEZO.Hive.Cms.Controllers;
using TELBEZO.Hive.Cms.DesignApplication;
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
        /// The manager the add-ins' Register/UnRegister posts are handed to
        /// (Controllers/RevitProcessHandleController). The program sets it where it starts, before
        /// starting the API; it stands in until the controllers are resolved from the container.
        /// </summary>
        public static IDesignApplicationManager DesignApplicationManager { get; set; }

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

            // The controllers are listed (ControllerTypes) rather than searched for: Web API's default search
            // loads every type of every loaded assembly, and where WPF is missing (Mono) this program's own
            // WPF types fail to load, which turned every request into a 500 and could crash the runtime.
            config.Services.Replace(typeof(IHttpControllerTypeResolver), new ControllerTypes());

            // Configure HTTP API routes
            // The add-ins' Register/UnRegister posts name the action in the URL, which the {id} route
            // below cannot choose between (both are POST actions of one controller), so they come first:
            // the Revit add-in's {V1}/RevitProcessHandle/Register|UnRegister and the AutoCAD add-in's
            // root-level /Register|UnRegister.
            config.Routes.MapHttpRoute("ProcessHandle", $"{WebApiResources.V1}/{{controller}}/{{action}}", null, new { action = "Register|UnRegister" });
            config.Routes.MapHttpRoute("AcadProcessHandle", "{action}", new { controller = "RevitProcessHandle" }, new { action = "Register|UnRegister" });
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

        /// <summary>
        /// The controllers of the local API; a new controller must be added here.
        /// </summary>
        private sealed class ControllerTypes : IHttpControllerTypeResolver
        {
            public ICollection<Type> GetControllerTypes(IAssembliesResolver assembliesResolver)
            {
                return new[] { typeof(RevitProcessHandleController) };
            }
        }
    }
}
