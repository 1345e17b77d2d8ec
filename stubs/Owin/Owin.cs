// Stand-in for Owin, Microsoft.Owin.Hosting and System.Web.Http.Owin, written for this project: not their code.
// WebApp.Start<TStartup>(url) runs the startup class's Configuration(IAppBuilder); the Web API configuration it
// hands to UseWebApi then serves the requests of an HttpListener bound to the url, through Web API's HttpServer.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Web.Http;
using Owin;

namespace Owin
{
    public interface IAppBuilder
    {
    }

    internal class AppBuilder : IAppBuilder
    {
        internal HttpConfiguration Configuration;
    }

    public static class WebApiAppBuilderExtensions
    {
        /// <summary>
        /// Unlike Katana's UseWebApi, which adds Web API middleware to the OWIN pipeline, this stub
        /// only stores the configuration for WebApp.Start, so a later call replaces an earlier one;
        /// a builder that is not this file's AppBuilder throws an InvalidCastException here.
        /// </summary>
        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            ((AppBuilder)builder).Configuration = configuration;
            return builder;
        }
    }
}

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            var builder = new AppBuilder();
            var startup = Activator.CreateInstance<TStartup>();
            typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) }).Invoke(startup, new object[] { builder });
            // Unlike Katana, which still starts a host when no Web API middleware was added, this
            // stub refuses to start; the startup class also needs a public
            // Configuration(IAppBuilder) method, or GetMethod gives null and Invoke throws.
            if (builder.Configuration == null) { throw new InvalidOperationException("The startup class did not call UseWebApi."); }
            return new ListenerServer(url, builder.Configuration);
        }

        private sealed class ListenerServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly HttpMessageInvoker _invoker;

            internal ListenerServer(string url, HttpConfiguration configuration)
            {
                _invoker = new HttpMessageInvoker(new HttpServer(configuration));
                _listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
                _listener.Start();
                new Thread(Listen) { IsBackground = true }.Start();
            }

            private void Listen()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); } catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }

            private void Serve(HttpListenerContext context)
            {
                try
                {
                    var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url);
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    request.Content = new ByteArrayContent(body.ToArray());
                    foreach (string name in context.Request.Headers)
                    {
                        var values = context.Request.Headers.GetValues(name);
                        if (!request.Headers.TryAddWithoutValidation(name, values)) { request.Content.Headers.TryAddWithoutValidation(name, values); }
                    }

                    using (var response = _invoker.SendAsync(request, CancellationToken.None).Result)
                    {
                        context.Response.StatusCode = (int)response.StatusCode;
                        var content = response.Content == null ? new byte[0] : response.Content.ReadAsByteArrayAsync().Result;
                        if (response.Content?.Headers.ContentType != null) { context.Response.ContentType = response.Content.Headers.ContentType.ToString(); }
                        foreach (var header in response.Headers.Where(h => h.Key != "Transfer-Encoding"))
                        {
                            context.Response.Headers[header.Key] = string.Join(",", header.Value);
                        }
                        context.Response.ContentLength64 = content.Length;
                        context.Response.OutputStream.Write(content, 0, content.Length);
                    }
                }
                catch (Exception)
                {
                    // The listener may have answered and closed the response itself (Mono's 411 to a POST without a
                    // length): then nothing is left to set, and the next request is served as usual.
                    try { context.Response.StatusCode = 500; } catch (ObjectDisposedException) { }
                }
                finally
                {
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                _listener.Close();
                _invoker.Dispose();
            }
        }
    }
}
