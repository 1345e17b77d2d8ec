using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TELBEZO.Revit.Configuration.ParameterMapping
{
    /// <summary>
    /// The imported Revit parameters that content is mapped on, made anew (CreateInstance) when the welcome
    /// screen creates the first library.
    /// </summary>
    public class ParameterMappingCollection : ReadOnlyCollection<Parameter.Parameter>
    {
        private ParameterMappingCollection(IList<Parameter.Parameter> parameters)
            : base(parameters)
        {
        }

        /// <summary>
        /// The collection made last; null before the first.
        /// </summary>
        public static ParameterMappingCollection Instance { get; private set; }

        public static ParameterMappingCollection CreateInstance(IEnumerable<Parameter.Parameter> parameters)
            => Instance = new ParameterMappingCollection(parameters.ToList());
    }
}
