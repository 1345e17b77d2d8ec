using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// A dynamic block property by name: its value as text, as read from a palette tool's parameters or
    /// from a block reference, and the values it allows.
    /// </summary>
    public class AcadPropertyBag
    {
        public string Name { get; set; }

        /// <summary>
        /// The position of the property among the parameters it was read from.
        /// </summary>
        public int Index { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// The DXF group code (resbuf type) of the value, e.g. 1 for text, 40 for a real.
        /// </summary>
        public int ValueType { get; set; }

        /// <summary>
        /// The values the property allows, as text; none when any value goes.
        /// </summary>
        public List<string> Options { get; set; }

        /// <summary>
        /// A copy of the bag with its own list of options.
        /// </summary>
        internal AcadPropertyBag Copy()
        {
            return new AcadPropertyBag
            {
                Name = Name,
                Index = Index,
                Value = Value,
                ValueType = ValueType,
                Options = Options == null ? null : new List<string>(Options)
            };
        }
    }
}
