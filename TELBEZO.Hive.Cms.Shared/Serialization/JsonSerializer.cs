/*
 * Wraps Json.NET's JsonConvert with one settings object, which is kept for the serializer's life
 * and used by every call.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TELBEZO.Hive.Cms.Shared.Serialization
{
    /// <summary>
    /// Turns requests and responses of the CMS API into JSON and back: camelCase names, nulls left out,
    /// enums as numbers.
    /// </summary>
    public class JsonSerializer
    {
        private readonly JsonSerializerSettings _settings;

        /// <summary>
        /// Extra JSON properties that match no member are skipped instead of failing the read.
        /// </summary>
        public JsonSerializer()
            : this(new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            })
        {
        }

        public JsonSerializer(JsonSerializerSettings settings)
        {
            // Settings passed in replace the defaults as a whole, so none of the camelCase or null
            // rules are added to them.
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public string Serialize(object value) => JsonConvert.SerializeObject(value, _settings);

        /// <summary>
        /// A null or empty text gives default(T), which is null or a zero value, without calling
        /// Json.NET.
        /// </summary>
        public T Deserialize<T>(string json) => string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json, _settings);

        public object Deserialize(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, _settings);
    }
}
