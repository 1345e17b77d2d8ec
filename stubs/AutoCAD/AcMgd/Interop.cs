// Stand-in for AutoCAD's sheet set automation objects (AcSmComponents, reached through Autodesk.AutoCAD.Interop),
// written for this project: a sheet set file is the stand-in's XML, <SheetSet Desc="description" />.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Autodesk.AutoCAD.Interop
{
    /// <summary>
    /// Opens and closes sheet set databases (one open database a file).
    /// </summary>
    public class AcSmSheetSetMgr
    {
        private readonly Dictionary<string, AcSmDatabase> _open = new Dictionary<string, AcSmDatabase>(StringComparer.OrdinalIgnoreCase);

        public AcSmDatabase OpenDatabase(string fileName, bool failIfAlreadyOpen)
        {
            if (string.IsNullOrEmpty(fileName)) { throw new ArgumentNullException(nameof(fileName)); }
            string path = Path.GetFullPath(fileName);
            if (_open.TryGetValue(path, out var open))
            {
                if (failIfAlreadyOpen) { throw new InvalidOperationException("The sheet set is already open: " + path); }
                return open;
            }
            if (!File.Exists(path)) { throw new FileNotFoundException("The sheet set does not exist.", path); }
            var root = XElement.Load(path);
            if (root.Name.LocalName != "SheetSet") { throw new InvalidDataException("Not a sheet set: " + path); }
            var database = new AcSmDatabase { SheetSet = new AcSmSheetSet((string)root.Attribute("Desc")) };
            _open[path] = database;
            return database;
        }

        public void Close(AcSmDatabase database)
        {
            if (database == null) { throw new ArgumentNullException(nameof(database)); }
            foreach (var entry in _open)
            {
                if (entry.Value == database)
                {
                    _open.Remove(entry.Key);
                    database.SheetSet = null;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// An open sheet set file.
    /// </summary>
    public class AcSmDatabase
    {
        internal AcSmSheetSet SheetSet { get; set; }

        /// <summary>
        /// The sheet set of the database (an error when the database is not open).
        /// </summary>
        public AcSmSheetSet GetSheetSet() => SheetSet ?? throw new InvalidOperationException("The sheet set database is not open.");
    }

    public class AcSmSheetSet
    {
        private readonly string _desc;

        internal AcSmSheetSet(string desc)
        {
            _desc = desc;
        }

        public string GetDesc() => _desc ?? string.Empty;
    }
}
