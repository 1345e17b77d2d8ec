using System.Collections.Generic;
using Newtonsoft.Json;

namespace TELBEZO.Revit.Configuration.Parameter
{
    /// <summary>
    /// The parameter mapping file (RevitParameterMapping.json in the cache): containers by name, each with its
    /// families and their parameters.
    /// </summary>
    public class ParameterContainerCollection : Dictionary<string, ParameterContainerCollection.Container>
    {
        public class Container
        {
            public List<Family> Families { get; set; } = new List<Family>();
        }

        public class Family
        {
            public string Name { get; set; }

            public List<Parameter> Parameters { get; set; } = new List<Parameter>();
        }

        /// <summary>
        /// Reads the file's JSON; an empty or "null" text gives an empty collection.
        /// </summary>
        public static ParameterContainerCollection Deserialize(string json)
            => JsonConvert.DeserializeObject<ParameterContainerCollection>(json) ?? new ParameterContainerCollection();
    }
}
