// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
// Rendering assets: an asset is a named list of properties; string properties hold texture paths and the like.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum AssetType
    {
        Appearance,
        Structural,
        Thermal
    }
}

namespace Autodesk.Revit.DB.Visual
{
    public enum AssetPropertyType
    {
        Unknown,
        Asset,
        String
    }

    public class AssetProperty
    {
        /// <summary>
        /// Nothing in this stub adds to this list, so every property has no connected properties
        /// and GetSingleConnectedAsset gives null; in Revit a property such as a diffuse color can
        /// have a connected texture asset, which these calls return.
        /// </summary>
        private readonly List<AssetProperty> _connected = new List<AssetProperty>();

        internal AssetProperty(string name, AssetPropertyType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }

        public AssetPropertyType Type { get; }

        public int NumberOfConnectedProperties => _connected.Count;

        public IList<AssetProperty> GetAllConnectedProperties() => _connected.ToList();

        public Asset GetSingleConnectedAsset() => _connected.OfType<Asset>().FirstOrDefault();
    }

    public class AssetPropertyString : AssetProperty
    {
        internal AssetPropertyString(string name, string value)
            : base(name, AssetPropertyType.String)
        {
            Value = value;
        }

        public string Value { get; set; }
    }

    public class Asset : AssetProperty
    {
        private readonly List<AssetProperty> _properties;

        internal Asset(string name, string libraryName, IEnumerable<AssetProperty> properties)
            : base(name, AssetPropertyType.Asset)
        {
            LibraryName = libraryName;
            _properties = properties.ToList();
        }

        public string LibraryName { get; }

        public int Size => _properties.Count;

        public AssetProperty Get(int index) => _properties[index];

        public AssetProperty FindByName(string name) => _properties.FirstOrDefault(p => p.Name == name);
    }
}
