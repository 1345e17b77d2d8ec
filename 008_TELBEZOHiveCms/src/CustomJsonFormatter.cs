using System;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using Newtonsoft.Json.Serialization;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Options of the local Web API's JSON output.
    /// </summary>
    public class CustomJsonFormatterSettings
    {
        /// <summary>
        /// Writes property names in camelCase ("designApplicationId") instead of as declared.
        /// </summary>
        public bool IS_CAMEL_CASE_PROPERTIES { get; set; }
    }

    /// <summary>
    /// A JSON formatter that also answers requests that accept text/html (a browser), so all text
    /// output of the local Web API is JSON; the response's content type stays application/json.
    /// </summary>
    public class CustomJsonFormatter : JsonMediaTypeFormatter
    {
        public CustomJsonFormatter()
            : this(new CustomJsonFormatterSettings())
        {
        }

        public CustomJsonFormatter(CustomJsonFormatterSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            SupportedMediaTypes.Add(new MediaTypeHeaderValue("text/html"));
            if (settings.IS_CAMEL_CASE_PROPERTIES)
            {
                SerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            }
        }

        public override void SetDefaultContentHeaders(Type type, HttpContentHeaders headers, MediaTypeHeaderValue mediaType)
        {
            base.SetDefaultContentHeaders(type, headers, mediaType);
            headers.ContentType = new MediaTypeHeaderValue("application/json");
        }
    }
}
