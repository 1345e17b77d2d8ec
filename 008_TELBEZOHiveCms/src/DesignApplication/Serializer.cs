using Newtonsoft.Json;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// JSON text of the messages sent to the design programs' web APIs, with the property names
    /// as declared.
    /// </summary>
    public static class Serializer<T>
    {
        public static string Serialize(T value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
