// Stand-in for Civil 3D's assemblies and subassemblies (AeccDbMgd.dll), written for this project: they are objects
// of the drawing. A subassembly refers to its assembly and names the group of it that it is in; an assembly's groups
// are those of its subassemblies. The stand-in has no subassembly engine: a subassembly's points (offset and
// elevation from its origin) are those kept in the drawing.
//
// Values in the drawing file. Assembly: Name, Type (an AssemblyType name), Location (Point3d); refs StyleId,
// CodeSetStyleId. Subassembly: Name, Origin (Point3d), Group, Points ("offset,elevation;offset,elevation;..."),
// SourceFile, ItemId, and its parameters Param.Bool.<name>, Param.Long.<name>, Param.Double.<name>,
// Param.String.<name>; refs AssemblyId, StyleId.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices.Styles;
using ErrorStatus = Autodesk.AutoCAD.Runtime.ErrorStatus;

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>
    /// A Civil 3D object of the drawing: its name and style.
    /// </summary>
    public abstract class Entity : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        internal Entity()
        {
        }

        public string Name
        {
            get { return Get("Name", string.Empty); }
            set { Set("Name", value); }
        }

        public ObjectId StyleId
        {
            get { return GetRef(nameof(StyleId)); }
            set { SetRef(nameof(StyleId), CheckId(value)); }
        }

        internal ObjectId CheckId(ObjectId id) => id.IsNull || id.Database == Database
            ? id
            : throw new AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput, "The object is not in this drawing.");

        /// <summary>
        /// A copy of this object added to another drawing: its values, and its styles (exported there unless a style
        /// of the same name is there already); other references are not carried over.
        /// </summary>
        internal T CopyTo<T>(Database target) where T : Entity
        {
            var copy = (T)Activator.CreateInstance(GetType(), true);
            foreach (var value in Values) { copy.Values[value.Key] = value.Value; }
            target.Add(copy);
            foreach (var reference in Refs)
            {
                var id = GetRef(reference.Key);
                if (id.IsValid && !id.IsErased && Database.GetObjectOf(id) is StyleBase style)
                {
                    copy.SetRef(reference.Key, style.Export(target, StyleConflictResolverType.Ignore));
                }
            }
            return copy;
        }
    }

    public enum AssemblyType
    {
        Other = 0,
        UndividedCrownedRoad = 1,
        UndividedPlanarRoad = 2,
        DividedCrownedRoad = 3,
        DividedPlanarRoad = 4,
        Railway = 5
    }

    /// <summary>
    /// An assembly: the cross section a corridor is built from, made of groups of subassemblies.
    /// </summary>
    public sealed class Assembly : Entity
    {
        internal Assembly()
        {
        }

        public AssemblyType Type => Enum.TryParse(Get<string>(nameof(Type)), out AssemblyType type) ? type : AssemblyType.Other;

        /// <summary>
        /// Where the assembly is; setting it moves the assembly with its subassemblies.
        /// </summary>
        public Point3d Location
        {
            get { return Get(nameof(Location), Point3d.Origin); }
            set
            {
                var shift = value - Location;
                foreach (var subassembly in Subassemblies().ToList())
                {
                    subassembly.Set(nameof(Subassembly.Origin), subassembly.Origin + shift);
                }
                Set(nameof(Location), value);
            }
        }

        public ObjectId CodeSetStyleId
        {
            get { return GetRef(nameof(CodeSetStyleId)); }
            set { SetRef(nameof(CodeSetStyleId), CheckId(value)); }
        }

        /// <summary>
        /// The groups of the assembly's subassemblies, in the order their first subassembly was added.
        /// </summary>
        public IReadOnlyList<AssemblyGroup> Groups => Subassemblies().GroupBy(s => s.Group)
            .Select(g => new AssemblyGroup(g.Key, g.Select(s => s.ObjectId).ToArray())).ToList();

        /// <summary>
        /// Attaches a subassembly to a point of one of this assembly's subassemblies: it joins that subassembly's group
        /// with its origin at the point.
        /// </summary>
        public void AddSubassembly(ObjectId subassemblyId, Point point)
        {
            if (point == null) { throw new ArgumentNullException(nameof(point)); }
            var host = point.SubassemblyId.IsValid && point.SubassemblyId.Database == Database ? Database.GetObjectOf(point.SubassemblyId) as Subassembly : null;
            if (host == null || host.AssemblyId != ObjectId)
            {
                throw new AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput, "The point is not on a subassembly of this assembly.");
            }
            var subassembly = subassemblyId.Database == Database ? Database.GetObjectOf(subassemblyId) as Subassembly : null;
            if (subassembly == null) { throw new AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput, "Not a subassembly of this drawing."); }
            subassembly.SetRef(nameof(Subassembly.AssemblyId), ObjectId);
            subassembly.Group = host.Group;
            subassembly.Set(nameof(Subassembly.Origin), host.Origin + new Vector3d(point.Offset, point.Elevation, 0));
        }

        /// <summary>
        /// Erasing an assembly erases its subassemblies with it.
        /// </summary>
        public override void Erase(bool erasing)
        {
            foreach (var subassembly in Database?.Objects.Values.OfType<Subassembly>().Where(s => s.AssemblyId == ObjectId).ToList() ?? new List<Subassembly>())
            {
                subassembly.Erase(erasing);
            }
            base.Erase(erasing);
        }

        internal IEnumerable<Subassembly> Subassemblies() => Database == null
            ? Enumerable.Empty<Subassembly>()
            : Database.Objects.Values.OfType<Subassembly>().Where(s => !s.IsErased && s.AssemblyId == ObjectId);
    }

    /// <summary>
    /// A group of an assembly: subassemblies attached one to another.
    /// </summary>
    public sealed class AssemblyGroup
    {
        private readonly ObjectId[] _subassemblyIds;

        internal AssemblyGroup(string name, ObjectId[] subassemblyIds)
        {
            Name = name;
            _subassemblyIds = subassemblyIds;
        }

        public string Name { get; }

        public ObjectId[] GetSubassemblyIds() => (ObjectId[])_subassemblyIds.Clone();
    }

    /// <summary>
    /// A subassembly: a part of a cross section, with its parameters and its points.
    /// </summary>
    public sealed class Subassembly : Entity
    {
        internal Subassembly()
        {
            ParamsBool = new ParamCollection<bool>(this, "Bool");
            ParamsLong = new ParamCollection<int>(this, "Long");
            ParamsDouble = new ParamCollection<double>(this, "Double");
            ParamsString = new ParamCollection<string>(this, "String");
        }

        /// <summary>
        /// The assembly the subassembly is attached to (null when it is on its own).
        /// </summary>
        public ObjectId AssemblyId => GetRef(nameof(AssemblyId));

        public Point3d Origin => Get(nameof(Origin), Point3d.Origin);

        internal string Group
        {
            get { return Get(nameof(Group), string.Empty); }
            set { Set(nameof(Group), value); }
        }

        public IReadOnlyList<Point> Points => Get(nameof(Points), string.Empty)
            .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(text =>
            {
                var parts = text.Split(',');
                return new Point(ObjectId, double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
            })
            .ToList();

        public ParamCollection<bool> ParamsBool { get; }

        public ParamCollection<int> ParamsLong { get; }

        public ParamCollection<double> ParamsDouble { get; }

        public ParamCollection<string> ParamsString { get; }

        public void EraseAllParams()
        {
            foreach (var key in Values.Keys.Where(k => k.StartsWith("Param.")).ToList()) { Values.Remove(key); }
        }

        /// <summary>
        /// Works out the subassembly's shape from its parameters; the stand-in has no subassembly engine, so its points
        /// stay as kept in the drawing.
        /// </summary>
        public void Run()
        {
        }
    }

    /// <summary>
    /// The parameters of one type of a subassembly, by name.
    /// </summary>
    public sealed class ParamCollection<T> : IEnumerable<KeyValuePair<string, T>>
    {
        private readonly Subassembly _subassembly;
        private readonly string _prefix;

        internal ParamCollection(Subassembly subassembly, string type)
        {
            _subassembly = subassembly;
            _prefix = "Param." + type + ".";
        }

        public int Count => Enumerable.Count(this);

        public T this[string name] => _subassembly.Values.TryGetValue(_prefix + name, out var value)
            ? (T)value
            : throw new ArgumentException("No parameter named " + name + ".", nameof(name));

        /// <summary>
        /// Sets a parameter (a parameter of the same name takes the new value).
        /// </summary>
        public void Add(string name, T value)
        {
            if (string.IsNullOrEmpty(name)) { throw new ArgumentException("A parameter needs a name.", nameof(name)); }
            _subassembly.Set(_prefix + name, value);
        }

        public IEnumerator<KeyValuePair<string, T>> GetEnumerator() => _subassembly.Values
            .Where(v => v.Key.StartsWith(_prefix) && v.Value is T)
            .Select(v => new KeyValuePair<string, T>(v.Key.Substring(_prefix.Length), (T)v.Value))
            .ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// A point of a subassembly: its offset and elevation from the subassembly's origin.
    /// </summary>
    public sealed class Point
    {
        internal Point(ObjectId subassemblyId, double offset, double elevation)
        {
            SubassemblyId = subassemblyId;
            Offset = offset;
            Elevation = elevation;
        }

        internal ObjectId SubassemblyId { get; }

        public double Offset { get; }

        public double Elevation { get; }
    }

    /// <summary>
    /// The assemblies of a drawing, by name.
    /// </summary>
    public sealed partial class AssemblyCollection
    {
        private readonly Database _database;

        internal AssemblyCollection(Database database)
        {
            _database = database;
        }

        public ObjectId this[string name] => Find(name)?.ObjectId
            ?? throw new ArgumentException("No assembly named " + name + ".", nameof(name));

        /// <summary>
        /// Copies an assembly of another drawing, with its subassemblies and styles, into this drawing under a new
        /// name, placed at the given location.
        /// </summary>
        public ObjectId ImportAssembly(string assemblyName, Database sourceDatabase, string sourceAssemblyName, Point3d location)
        {
            if (sourceDatabase == null) { throw new ArgumentNullException(nameof(sourceDatabase)); }
            if (string.IsNullOrWhiteSpace(assemblyName)) { throw new ArgumentException("An assembly needs a name.", nameof(assemblyName)); }
            if (Find(assemblyName) != null) { throw new AutoCAD.Runtime.Exception(ErrorStatus.DuplicateRecordName, "An assembly named " + assemblyName + " exists."); }
            var source = new AssemblyCollection(sourceDatabase).Find(sourceAssemblyName)
                ?? throw new AutoCAD.Runtime.Exception(ErrorStatus.KeyNotFound, "No assembly named " + sourceAssemblyName + " in the source drawing.");
            var copy = source.CopyTo<Assembly>(_database);
            copy.Name = assemblyName;
            copy.Set(nameof(Assembly.Location), location);
            var shift = location - source.Location;
            foreach (var subassembly in source.Subassemblies().ToList())
            {
                var subCopy = subassembly.CopyTo<Subassembly>(_database);
                subCopy.SetRef(nameof(Subassembly.AssemblyId), copy.ObjectId);
                subCopy.Set(nameof(Subassembly.Origin), subassembly.Origin + shift);
            }
            return copy.ObjectId;
        }

        private Assembly Find(string name) => _database.Objects.Values.OfType<Assembly>()
            .FirstOrDefault(a => !a.IsErased && string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// The subassemblies of a drawing, by name.
    /// </summary>
    public sealed class SubassemblyCollection
    {
        private readonly Database _database;

        internal SubassemblyCollection(Database database)
        {
            _database = database;
        }

        public ObjectId this[string name] => Find(name)?.ObjectId
            ?? throw new ArgumentException("No subassembly named " + name + ".", nameof(name));

        /// <summary>
        /// Adds a subassembly of the given name, made from the given item of a subassembly file, on its own at the
        /// given location.
        /// </summary>
        public ObjectId ImportSubassembly(string subassemblyName, string sourceFile, string itemId, Point3d location)
        {
            if (string.IsNullOrWhiteSpace(subassemblyName)) { throw new ArgumentException("A subassembly needs a name.", nameof(subassemblyName)); }
            if (string.IsNullOrEmpty(sourceFile) || !File.Exists(sourceFile))
            {
                throw new AutoCAD.Runtime.Exception(ErrorStatus.FileNotFound, "The subassembly file does not exist: " + sourceFile);
            }
            if (Find(subassemblyName) != null) { throw new AutoCAD.Runtime.Exception(ErrorStatus.DuplicateRecordName, "A subassembly named " + subassemblyName + " exists."); }
            var subassembly = new Subassembly();
            subassembly.Name = subassemblyName;
            subassembly.Set(nameof(Subassembly.Origin), location);
            subassembly.Set("SourceFile", Path.GetFullPath(sourceFile));
            subassembly.Set("ItemId", itemId ?? string.Empty);
            return _database.Add(subassembly);
        }

        private Subassembly Find(string name) => _database.Objects.Values.OfType<Subassembly>()
            .FirstOrDefault(s => !s.IsErased && string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
    }
}
