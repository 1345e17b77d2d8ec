namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// An additional property of a piece of content: a key and its value, and where it was read from.
    /// </summary>
    public class ContentProperty
    {
        /// <summary>
        /// Where the property was read from; none when not said.
        /// </summary>
        public ContentSource? Source { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

        /// <summary>The data type of the value, as the design application names it (Revit parameters).</summary>
        public string Type { get; set; }

        /// <summary>How the value is stored (Revit storage type), as text.</summary>
        public string StorageType { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsSharedParameter { get; set; }

        /// <summary>The numeric value in the design application's internal units, if any.</summary>
        public double? ValueInHostUnits { get; set; }

        /// <summary>The internal units of <see cref="ValueInHostUnits"/>, as text.</summary>
        public string HostUnitsType { get; set; }

        /// <summary>The parameter type (or, for AutoCAD properties, the storage unit type number) as text.</summary>
        public string ParameterType { get; set; }

        public ContentProperty()
        {
        }

        public ContentProperty(string key, string value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// A property copied from a design application parameter; <paramref name="name"/> becomes the key and
        /// <paramref name="valueText"/> the value. The storage and unit types are kept as text.
        /// </summary>
        public ContentProperty(string name, string type, string valueText, object storageType, bool isReadOnly,
            bool isSharedParameter, double? valueInHostUnits, object hostUnitsType, string parameterType)
            : this(name, valueText)
        {
            Type = type;
            StorageType = storageType?.ToString();
            IsReadOnly = isReadOnly;
            IsSharedParameter = isSharedParameter;
            ValueInHostUnits = valueInHostUnits;
            HostUnitsType = hostUnitsType?.ToString();
            ParameterType = parameterType;
        }
    }
}
