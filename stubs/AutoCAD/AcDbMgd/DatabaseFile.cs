// Stand-in for AutoCAD's drawing file (AcDbMgd.dll), written for this project: the stand-in's own XML, not DWG.
//
//   <AcadDrawing version="AC1032" lastHandle="42">
//     <Object handle="1" class="Autodesk.AutoCAD.DatabaseServices.DatabaseHeader">
//       <Ref name="LayerTable" handle="1B" />
//     </Object>
//     <Object handle="20" class="Autodesk.AutoCAD.DatabaseServices.LayerTableRecord">
//       <Value name="Name" type="String">Walls</Value>
//       <Value name="Color" type="Autodesk.AutoCAD.Colors.Color">255,128,0</Value>
//       <Ref name="OwnerId" handle="1B" />
//     </Object>
//   </AcadDrawing>
//
// The header (handle 1) holds the drawing's settings and the refs to its tables; what an object owns refers to it
// by OwnerId; a dictionary refers to its entries as "Entry:<key>".
//
// The class is a stand-in class deriving from DBObject (of any loaded stand-in assembly), by its full name (a bare
// class name is also read); a value's type is a primitive type's name or the full name of a stand-in enum or value
// type that has a Parse(string) and a ToString() of the same form.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    internal static class DatabaseFile
    {
        private static readonly ConcurrentDictionary<string, Type> Types = new ConcurrentDictionary<string, Type>();

        internal static XElement ToXml(Database database) => ToXml(database, database.FileVersion);

        internal static XElement ToXml(Database database, string version) =>
            new XElement("AcadDrawing",
                new XAttribute("version", version),
                new XAttribute("lastHandle", database.LastHandle),
                database.Objects.Values.Select(o => new XElement("Object",
                    new XAttribute("handle", o.ObjectId.HandleValue.ToString("X")),
                    new XAttribute("class", o.GetType().FullName),
                    o.IsErased ? new XAttribute("erased", true) : null,
                    o.Values.Where(v => v.Value != null).Select(v => new XElement("Value", new XAttribute("name", v.Key), new XAttribute("type", TypeName(v.Value.GetType())), Format(v.Value))),
                    o.Refs.Select(r => new XElement("Ref", new XAttribute("name", r.Key), new XAttribute("handle", r.Value.ToString("X")))))));

        private static string TypeName(Type type) => type.Namespace == nameof(System) ? type.Name : type.FullName;

        /// <summary>
        /// A stand-in type by its full name (or, for files of the first format, its bare name).
        /// </summary>
        private static Type FindType(string name, Func<Type, bool> fits)
        {
            if (Types.TryGetValue(name, out var known)) { return known; }
            // Civil 3D's objects are of its own assembly, which a drawing holding them brings in, as AutoCAD does.
            if (name.StartsWith("Autodesk.Civil.") && !AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "AeccDbMgd"))
            {
                try { System.Reflection.Assembly.Load("AeccDbMgd"); } catch (System.IO.FileNotFoundException) { }
            }
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name.StartsWith("Ac") || a.GetName().Name.StartsWith("Aecc")).ToList();
            var type = assemblies.Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null && fits(t))
                ?? assemblies.SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .FirstOrDefault(t => t.Name == name && fits(t));
            if (type != null) { Types[name] = type; }
            return type;
        }

        internal static void Load(Database database, XElement root)
        {
            database.FileVersion = (string)root.Attribute("version") ?? "AC1032";
            database.LastHandle = (long?)root.Attribute("lastHandle") ?? 0x10;
            database.Objects.Clear();
            foreach (var x in root.Elements("Object"))
            {
                string className = (string)x.Attribute("class");
                var type = FindType(className, t => typeof(DBObject).IsAssignableFrom(t) && !t.IsAbstract)
                    ?? throw new FormatException("Unknown object class in " + x);
                var dbObject = (DBObject)Activator.CreateInstance(type, true);
                long handle = long.Parse((string)x.Attribute("handle"), NumberStyles.HexNumber);
                dbObject.ObjectId = new ObjectId(database, handle);
                dbObject.IsErased = (bool?)x.Attribute("erased") ?? false;
                foreach (var value in x.Elements("Value")) { dbObject.Values[(string)value.Attribute("name")] = Parse((string)value.Attribute("type"), value.Value); }
                foreach (var reference in x.Elements("Ref")) { dbObject.Refs[(string)reference.Attribute("name")] = long.Parse((string)reference.Attribute("handle"), NumberStyles.HexNumber); }
                database.Objects[handle] = dbObject;
                database.LastHandle = Math.Max(database.LastHandle, handle);
            }
        }

        internal static void Read(Database database, string path)
        {
            if (!File.Exists(path)) { throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, "The drawing does not exist: " + path); }
            Load(database, XElement.Load(path));
            database.Filename = path;
        }

        internal static void Write(Database database, string path) => Write(database, path, database.FileVersion);

        internal static void Write(Database database, string path, string version)
        {
            ToXml(database, version).Save(path);
            database.Filename = path;
        }

        private static string Format(object value)
        {
            if (value is double number) { return number.ToString("R", CultureInfo.InvariantCulture); }
            return value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        private static object Parse(string type, string text)
        {
            switch (type)
            {
                case nameof(String): return text;
                case nameof(Int32): return int.Parse(text, CultureInfo.InvariantCulture);
                case nameof(Int16): return short.Parse(text, CultureInfo.InvariantCulture);
                case nameof(Int64): return long.Parse(text, CultureInfo.InvariantCulture);
                case nameof(Double): return double.Parse(text, CultureInfo.InvariantCulture);
                case nameof(Boolean): return bool.Parse(text);
                case nameof(Byte): return byte.Parse(text, CultureInfo.InvariantCulture);
                case nameof(SByte): return sbyte.Parse(text, CultureInfo.InvariantCulture);
            }
            var valueType = FindType(type, t => t.IsValueType || t.GetMethod("Parse", new[] { typeof(string) }) != null)
                ?? throw new FormatException("Unknown value type " + type);
            if (valueType.IsEnum) { return Enum.Parse(valueType, text); }
            return valueType.GetMethod("Parse", new[] { typeof(string) }).Invoke(null, new object[] { text });
        }
    }

    public enum FileOpenMode
    {
        OpenForReadAndWriteNoShare = 0,
        OpenForReadAndReadShare = 1,
        OpenForReadAndWriteShare = 2,
        OpenForReadAndAllShare = 3,
        OpenTryForReadShare = 4
    }

    /// <summary>
    /// Drawing file format versions (the name is the format's version string); Current stands for the newest one,
    /// MC0To0 for none.
    /// </summary>
    public enum DwgVersion
    {
        Current = -1,
        MC0To0 = 0,
        AC1012 = 1012,
        AC1014 = 1014,
        AC1015 = 1015,
        AC1018 = 1018,
        AC1021 = 1021,
        AC1024 = 1024,
        AC1027 = 1027,
        AC1032 = 1032
    }

    public partial class Database
    {
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password) => DatabaseFile.Read(this, fileName);

        public void ReadDwgFile(string fileName, System.IO.FileShare fileSharing, bool allowCPConversion, string password) => DatabaseFile.Read(this, fileName);

        public void SaveAs(string fileName, DwgVersion version) => Save(fileName, version);

        public void SaveAs(string fileName, bool bBakAndRename, DwgVersion version, object security) => Save(fileName, version);

        private void Save(string fileName, DwgVersion version)
        {
            var saved = version == DwgVersion.Current || version == DwgVersion.MC0To0 ? DwgVersion.AC1032 : version;
            DatabaseFile.Write(this, fileName, saved.ToString());
            LastSavedAsVersion = saved;
        }

        /// <summary>
        /// The file format version the drawing was read in (AC1032 is the current one).
        /// </summary>
        internal string FileVersion { get; set; } = "AC1032";

        /// <summary>
        /// The format version of the file the drawing was read from (the current one for a new drawing).
        /// </summary>
        public DwgVersion OriginalFileVersion => Enum.TryParse(FileVersion, out DwgVersion version) && version > DwgVersion.MC0To0 ? version : DwgVersion.MC0To0;

        /// <summary>
        /// The version the drawing was last saved as in this session (MC0To0 while it has not been saved).
        /// </summary>
        public DwgVersion LastSavedAsVersion { get; private set; } = DwgVersion.MC0To0;
    }
}
