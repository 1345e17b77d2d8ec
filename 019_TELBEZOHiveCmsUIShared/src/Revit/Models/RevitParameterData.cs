using System;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Models
{
    /// <summary>
    ///     Represents a parameter which exists on a Revit family type, family instance, project element type or project element instance parameter.
    /// </summary>
    public class RevitParameterData
    {
        /// <summary>
        ///     Name of the parameter.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     False if the parameter belongs to the family type (if within a family document), or the project element type (if within a project document). True if the parameter is on an instance.
        /// </summary>
        public bool IsInstance { get; set; }

        /// <summary>
        ///     True if the value of the parameter can be chnaged. False if the value of the parameter is fixed.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        ///     Id of the parameter type. A parameter can be a group, a column header or an actual parameter. This id defines the parameter type.
        /// </summary>
        public int ParameterTypeId { get; set; }

        /// <summary>
        ///     The group of the parameter (Dimensions, Identity data, Constraints, etc.).
        /// </summary>
        public int ParameterGroupId { get; set; }

        /// <summary>
        ///     Storage type of the parameter. This defines the value of the parameter, i.e. it could be a integer value, double value, etc.
        /// </summary>
        public int StorageTypeId { get; set; }

        /// <summary>
        ///     This is the regular unit type defined in Autodesk.Revit.DB.Parameter.Definition.GetDataType().TypeId.
        ///     It is used as the identifier of the unit type without version information.
        /// </summary>
        public string UnitTypeIdVersionless { get; set; }

        /// <summary>
        ///     Value of the parameter as a string, is important for API calls to assemble parameters as the other values could be null as not all values are set by this API.
        /// </summary>
        public string ValueAsString { get; set; }

        /// <summary>
        ///     Double value of the parameter, this is the default value provided by Revit API and converted to internal system unit for unique representation across different systems.
        /// </summary>
        public double? ValueInSystemUnit { get; set; }

        /// <summary>
        ///     The type id of the display unit of the value. Revit uses display units to present internal units to the user to enhance understandability as values of parameters can be highly depending on the use case.
        /// </summary>
        public int? DisplayUnitTypeId { get; set; }

        /// <summary>
        ///     Guid of the shared parameter, if the parameter is a shared parameter.
        /// </summary>
        public Guid? SharedParameterGuid { get; set; }

        /// <summary>
        ///     Default Constructor for RevitParameterData
        /// </summary>
        /// <summary>
        /// "Instance" or "Type", as the parameter belongs to instances or to the type.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Type => IsInstance ? "Instance" : "Type";

        /// <summary>
        /// The value as Revit shows it (the same as ValueAsString).
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string ValueText => ValueAsString;

        /// <summary>
        /// The name of Revit's StorageType for StorageTypeId (None, Integer, Double, String, ElementId).
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string StorageType
        {
            get
            {
                switch (StorageTypeId)
                {
                    case 1: return "Integer";
                    case 2: return "Double";
                    case 3: return "String";
                    case 4: return "ElementId";
                    default: return "None";
                }
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public bool IsSharedParameter => SharedParameterGuid.HasValue && SharedParameterGuid.Value != Guid.Empty;

        /// <summary>
        /// The value in Revit's internal units (the same as ValueInSystemUnit).
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public double? ValueInHostUnits => ValueInSystemUnit;

        /// <summary>
        /// The unit type of the value (the same as UnitTypeIdVersionless).
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string HostUnitsType => UnitTypeIdVersionless;

        /// <summary>
        /// The parameter type id, as text.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string ParameterType => ParameterTypeId.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public RevitParameterData() { }

        /// <summary>
        ///     Constructor for RevitParameterData
        /// </summary>
        public RevitParameterData(string name, bool isInstance, bool isReadOnly, int parameterTypeId,
                                  int parameterGroupId, int storageTypeId, string valueAsString,
                                  int? displayUnitTypeId = null, double? valueInSystemUnit = null,
                                  Guid? sharedParameterGuid = null)
        {
            Name                   = name;
            IsInstance             = isInstance;
            IsReadOnly             = isReadOnly;
            ParameterTypeId        = parameterTypeId;
            ParameterGroupId       = parameterGroupId;
            StorageTypeId          = storageTypeId;
            ValueAsString          = valueAsString;
            // When this is null, ValueAsString is the only value carried. The optional arguments
            // default to null for both the system-unit value and the display unit.
            ValueInSystemUnit      = valueInSystemUnit;
            DisplayUnitTypeId      = displayUnitTypeId;
            // A null Guid marks a parameter that is not shared.
            SharedParameterGuid    = sharedParameterGuid;
            // This constructor has no argument for this value, so it always starts as an empty
            // string and has to be set afterwards. After the default constructor it is null
            // instead, so readers must handle both.
            UnitTypeIdVersionless = string.Empty;
        }
    }
}
