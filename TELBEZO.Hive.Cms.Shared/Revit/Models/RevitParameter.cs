using TELBEZO.Hive.Cms.Shared.Revit.Enums;

namespace TELBEZO.Hive.Cms.Shared.Revit.Models
{
    /// <summary>
    /// A parameter of a Revit family type as it is uploaded: its name, data type, value as text, storage,
    /// whether it is read-only or shared, its value in the host's units, and its parameter type. AutoCAD
    /// properties are uploaded in the same shape (the storage unit type number goes in ParameterType).
    /// </summary>
    public class RevitParameter
    {
        public string Name { get; set; }

        /// <summary>
        /// The data type of the parameter; empty when none.
        /// </summary>
        public string Type { get; set; }

        public string ValueText { get; set; }

        /// <summary>
        /// The Revit storage type by name (e.g. "Double", "String"); none when not said.
        /// </summary>
        public string StorageType { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsSharedParameter { get; set; }

        /// <summary>
        /// The value in the host's (Revit's internal) units; none for a value kept as text.
        /// </summary>
        public double? ValueInHostUnits { get; set; }

        /// <summary>
        /// The unit type of <see cref="ValueInHostUnits"/> (a Revit unit type id); none when not said.
        /// </summary>
        public string HostUnitsType { get; set; }

        /// <summary>
        /// The parameter type; "NONE" for a shared parameter kept out of the upload.
        /// </summary>
        public string ParameterType { get; set; }

        /// <summary>
        /// Where a shared parameter stands with respect to the shared parameter file's groups;
        /// Standard unless said.
        /// </summary>
        public ParameterState ParameterState { get; set; }

        public RevitParameter()
        {
        }

        public RevitParameter(string name, string type, string valueText, string storageType, bool isReadOnly,
            bool isSharedParameter, double? valueInHostUnits, string hostUnitsType, string parameterType)
        {
            Name = name;
            Type = type;
            ValueText = valueText;
            StorageType = storageType;
            IsReadOnly = isReadOnly;
            IsSharedParameter = isSharedParameter;
            ValueInHostUnits = valueInHostUnits;
            HostUnitsType = hostUnitsType;
            ParameterType = parameterType;
        }
    }
}
