// Stand-in for AutoCAD's drawing file (AcDbMgd.dll), written for this project: the stand-in's own XML, not DWG.
//
//   <AcadDrawing version="AC1032" lastHandle="42">
//     <Object handle="20" class="LayerTableRecord">
//       <Value name="Name" type="String">Walls</Value>
//       <Ref name="OwnerId" handle="2" />
//     </Object>
//   </AcadDrawing>
//
// The class is a stand-in class deriving from DBObject (of any loaded stand-in assembly); a value's type is a
// primitive type's name or a stand-in value type that has a Parse(string) and a ToString() of the same form.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    internal static class DatabaseFile
    {
        internal static XElement ToXml(Database database) =>
            new XElement("AcadDrawing",
                new XAttribute("version", database.FileVersion),
                new XAttribute("lastHandle", database.LastHandle),
                database.Objects.Values.Select(o => new XElement("Object",
                    new XAttribute("handle", o.ObjectId.HandleValue.ToString("X")),
                    new XAttribute("class", o.GetType().Name),
                    o.IsErased ? new XAttribute("erased", true) : null,
                    o.Values.Where(v => v.Value != null).Select(v => new XElement("Value", new XAttribute("name", v.Key), new XAttribute("type", v.Value.GetType().Name), Format(v.Value))),
                    o.Refs.Select(r => new XElement("Ref", new XAttribute("name", r.Key), new XAttribute("handle", r.Value.ToString("X")))))));

        internal static void Load(Database database, XElement root)
        {
            database.FileVersion = (string)root.Attribute("version") ?? "AC1032";
            database.LastHandle = (long?)root.Attribute("lastHandle") ?? 0x10;
            database.Objects.Clear();
            foreach (var x in root.Elements("Object"))
            {
                string className = (string)x.Attribute("class");
                var type = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name.StartsWith("Ac") || a.GetName().Name.StartsWith("Aecc"))
                    .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == className && typeof(DBObject).IsAssignableFrom(t))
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

        internal static void Write(Database database, string path)
        {
            ToXml(database).Save(path);
            database.Filename = path;
        }

        private static string Format(object value) => value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();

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
            }
            var valueType = typeof(DatabaseFile).Assembly.GetTypes().FirstOrDefault(t => t.Name == type)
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

    public enum DwgVersion
    {
        Current = 37,
        MC0To0 = 0,
        AC1032 = 37
    }

    public partial class Database
    {
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password) => DatabaseFile.Read(this, fileName);

        public void ReadDwgFile(string fileName, System.IO.FileShare fileSharing, bool allowCPConversion, string password) => DatabaseFile.Read(this, fileName);

        public void SaveAs(string fileName, DwgVersion version) => DatabaseFile.Write(this, fileName);

        public void SaveAs(string fileName, bool bBakAndRename, DwgVersion version, object security) => DatabaseFile.Write(this, fileName);

        /// <summary>
        /// The file format version the drawing was read in (AC1032 is the current one).
        /// </summary>
        internal string FileVersion { get; set; } = "AC1032";
    }
}
