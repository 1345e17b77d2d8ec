/*
 * Builds an OWIN-hosted Web API pipeline with attribute routing and a replacement global exception
 * handler.
 */
using System;
using System.Web.Http;
using System.Web.Http.ExceptionHandling;
using TELBEZO.Hive.Cms.Acad;
using Owin;

namespace TELBEZO.Hive.Cms {
	// ReSharper disable once UnusedType.Global
	public class WebApiStartup {
		// ReSharper disable once UnusedMember.Global
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Configuration(IAppBuilder appBuilder) {
			HttpConfiguration config = new();
			config.MapHttpAttributeRoutes();
			// Replacing the service swaps out the default handler, so unhandled exceptions reach
			// AcadGlobalExceptionHandler.
			config.Services.Replace(typeof(IExceptionHandler), new AcadGlobalExceptionHandler());
            // Finishes setup, including the attribute route table, before the configuration joins
            // the OWIN pipeline.
            config.EnsureInitialized();
			appBuilder.UseWebApi(config);
		}
	}
}
