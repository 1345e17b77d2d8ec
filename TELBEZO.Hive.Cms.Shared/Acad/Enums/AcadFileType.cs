namespace TELBEZO.Hive.Cms.Shared.Acad.Enums
{
    /// <summary>
    /// A type property of an AutoCAD file as it is written to the server for a category: the category id and
    /// the property in the shape of a Revit parameter (the storage unit type number goes in ParameterType).
    /// It lives here because its caller (ContentUploader) finds it through this namespace.
    /// </summary>
    public class AcadFileType
    {
        public int CategoryId { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string ValueText { get; set; }

        public string StorageType { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsSharedParameter { get; set; }

        public double? ValueInHostUnits { get; set; }

        public string HostUnitsType { get; set; }

        public string ParameterType { get; set; }

        public AcadFileType()
        {
        }

        public AcadFileType(int categoryId, string name, string type, string valueText, string storageType,
            bool isReadOnly, bool isSharedParameter, double? valueInHostUnits, string hostUnitsType, string parameterType)
        {
            CategoryId = categoryId;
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
