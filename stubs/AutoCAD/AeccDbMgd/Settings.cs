// Stand-in for Civil 3D's drawing settings (AeccDbMgd.dll), written for this project: a drawing's settings are the
// values of one settings object in it, made when a setting is first changed; a setting never changed has its default.
//
// Values in the drawing file (class CivilDrawingSettings): ObjectLayer.<SettingsObjectLayerType> (layer name),
// DrawingUnits (a DrawingUnitType name); refs CreateAssemblyTool.AssemblyStyleId, CreateAssemblyTool.CodeSetStyleId.
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil
{
    public enum DrawingUnitType
    {
        Feet = 1,
        Meters = 2
    }
}

namespace Autodesk.Civil.Settings
{
    /// <summary>
    /// The Civil 3D settings of a drawing, as one object of it.
    /// </summary>
    internal sealed class CivilDrawingSettings : DBObject
    {
        private CivilDrawingSettings()
        {
        }

        private static CivilDrawingSettings Of(Database database, bool create)
        {
            var settings = database.Objects.Values.OfType<CivilDrawingSettings>().FirstOrDefault(s => !s.IsErased);
            if (settings == null && create)
            {
                settings = new CivilDrawingSettings();
                database.Add(settings);
            }
            return settings;
        }

        internal static string GetValue(Database database, string name, string otherwise) => Of(database, false)?.Get(name, otherwise) ?? otherwise;

        internal static void SetValue(Database database, string name, string value) => Of(database, true).Set(name, value);

        internal static ObjectId GetId(Database database, string name) => Of(database, false)?.GetRef(name) ?? ObjectId.Null;

        internal static void SetId(Database database, string name, ObjectId id)
        {
            if (!id.IsNull && id.Database != database)
            {
                throw new AutoCAD.Runtime.Exception(AutoCAD.Runtime.ErrorStatus.InvalidInput, "The object is not in this drawing.");
            }
            Of(database, true).SetRef(name, id);
        }
    }

    public enum SettingsObjectLayerType
    {
        Alignment = 1,
        Assembly = 2,
        Corridor = 3,
        Subassembly = 4
    }

    /// <summary>
    /// A drawing's settings: those of the drawing and those of each command.
    /// </summary>
    public sealed class SettingsRoot
    {
        private readonly Database _database;

        internal SettingsRoot(Database database)
        {
            _database = database;
        }

        public SettingsDrawing DrawingSettings => new SettingsDrawing(_database);

        public T GetSettings<T>() where T : SettingsForCommand
        {
            var settings = (T)Activator.CreateInstance(typeof(T), true);
            settings.Database = _database;
            return settings;
        }
    }

    public sealed class SettingsDrawing
    {
        private readonly Database _database;

        internal SettingsDrawing(Database database)
        {
            _database = database;
        }

        public SettingsObjectLayers ObjectLayerSettings => new SettingsObjectLayers(_database);

        public SettingsUnitZone UnitZoneSettings => new SettingsUnitZone(_database);
    }

    /// <summary>
    /// The layer each type of Civil 3D object is made on.
    /// </summary>
    public sealed class SettingsObjectLayers
    {
        private readonly Database _database;

        internal SettingsObjectLayers(Database database)
        {
            _database = database;
        }

        public SettingsObjectLayer GetObjectLayerSetting(SettingsObjectLayerType settingsType) => new SettingsObjectLayer(_database, settingsType);
    }

    public sealed class SettingsObjectLayer
    {
        private readonly Database _database;

        internal SettingsObjectLayer(Database database, SettingsObjectLayerType objectType)
        {
            _database = database;
            ObjectType = objectType;
        }

        public SettingsObjectLayerType ObjectType { get; }

        /// <summary>
        /// The layer's name (layer 0 until set).
        /// </summary>
        public string LayerName
        {
            get { return CivilDrawingSettings.GetValue(_database, "ObjectLayer." + ObjectType, "0"); }
            set { CivilDrawingSettings.SetValue(_database, "ObjectLayer." + ObjectType, string.IsNullOrEmpty(value) ? throw new ArgumentException("A layer needs a name.", nameof(value)) : value); }
        }
    }

    public sealed class SettingsUnitZone
    {
        private readonly Database _database;

        internal SettingsUnitZone(Database database)
        {
            _database = database;
        }

        /// <summary>
        /// The drawing's unit of length (meters until set).
        /// </summary>
        public DrawingUnitType DrawingUnits
        {
            get { return Enum.TryParse(CivilDrawingSettings.GetValue(_database, nameof(DrawingUnits), null), out DrawingUnitType unit) ? unit : DrawingUnitType.Meters; }
            set { CivilDrawingSettings.SetValue(_database, nameof(DrawingUnits), value.ToString()); }
        }
    }

    /// <summary>
    /// An object id setting.
    /// </summary>
    public sealed class PropertyObjectId
    {
        private readonly Database _database;
        private readonly string _name;

        internal PropertyObjectId(Database database, string name)
        {
            _database = database;
            _name = name;
        }

        public ObjectId Value
        {
            get { return CivilDrawingSettings.GetId(_database, _name); }
            set { CivilDrawingSettings.SetId(_database, _name, value); }
        }
    }

    /// <summary>
    /// The settings of a command of a drawing.
    /// </summary>
    public abstract class SettingsForCommand
    {
        internal SettingsForCommand()
        {
        }

        internal Database Database { get; set; }
    }

    /// <summary>
    /// The settings of the command that makes assemblies.
    /// </summary>
    public sealed class SettingsCmdCreateAssemblyTool : SettingsForCommand
    {
        private SettingsCmdCreateAssemblyTool()
        {
        }

        public SettingsCmdCreateAssemblyToolStyles Styles => new SettingsCmdCreateAssemblyToolStyles(Database);
    }

    /// <summary>
    /// The styles new assemblies get.
    /// </summary>
    public sealed class SettingsCmdCreateAssemblyToolStyles
    {
        internal SettingsCmdCreateAssemblyToolStyles(Database database)
        {
            AssemblyStyleId = new PropertyObjectId(database, "CreateAssemblyTool.AssemblyStyleId");
            CodeSetStyleId = new PropertyObjectId(database, "CreateAssemblyTool.CodeSetStyleId");
        }

        public PropertyObjectId AssemblyStyleId { get; }

        public PropertyObjectId CodeSetStyleId { get; }
    }
}
