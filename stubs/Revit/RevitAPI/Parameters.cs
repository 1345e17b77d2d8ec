// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
// Built-in ids, units, categories, parameter bindings and the shared parameter file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// A built-in parameter is the element parameter named like the member (e.g. "TEXT_SIZE").
    /// </summary>
    public enum BuiltInParameter
    {
        INVALID = -1,
        FILL_PATTERN_ID_PARAM = -1000001,
        TEXT_SIZE = -1000002,
        VIEWPORT_ATTR_LABEL_TAG = -1000003,
        VIEWPORT_ATTR_SHOW_LABEL = -1000004,
        VIEWPORT_DETAIL_NUMBER = -1000005,
        VIEWPORT_ATTACHED_DETAIL_GROUP = -1000006,
        BASEPOINT_EASTWEST_PARAM = -1000007,
        BASEPOINT_NORTHSOUTH_PARAM = -1000008,
        BASEPOINT_ELEVATION_PARAM = -1000009
    }

    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_DetailComponents = -2002000,
        OST_DuctSystem = -2008015,
        OST_InvisibleLines = -2000064,
        OST_Lines = -2000051,
        OST_PipingSystem = -2008043,
        OST_Ramps = -2000180,
        OST_StructuralColumns = -2001330,
        OST_Materials = -2000700,
        OST_Phases = -2000701,
        OST_IOSModelGroups = -2000095,
        OST_Options = -2000702,
        OST_Views = -2000279,
        OST_Viewports = -2000510
    }

    public enum BuiltInParameterGroup
    {
        INVALID = -1
    }

    public enum ParameterType
    {
        Invalid,
        Text,
        Integer,
        Number,
        Length,
        YesNo
    }

    public class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId()
            : this(string.Empty)
        {
        }

        public ForgeTypeId(string typeId)
        {
            TypeId = typeId;
        }

        public string TypeId { get; set; }

        public bool Empty() => string.IsNullOrEmpty(TypeId);

        public bool Equals(ForgeTypeId other) => other != null && other.TypeId == TypeId;

        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);

        public override int GetHashCode() => (TypeId ?? string.Empty).GetHashCode();
    }

    public static class SpecTypeId
    {
        /// <summary>
        /// Spec and unit ids here are bare member names such as "Length", not the namespaced,
        /// versioned type ids Revit returns, so they equal only ids made by this stub.
        /// </summary>
        public static ForgeTypeId Length => new ForgeTypeId(nameof(Length));
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Feet => new ForgeTypeId(nameof(Feet));
        public static ForgeTypeId Millimeters => new ForgeTypeId(nameof(Millimeters));
        public static ForgeTypeId Centimeters => new ForgeTypeId(nameof(Centimeters));
        public static ForgeTypeId Decimeters => new ForgeTypeId(nameof(Decimeters));
        public static ForgeTypeId Meters => new ForgeTypeId(nameof(Meters));
        public static ForgeTypeId MetersCentimeters => new ForgeTypeId(nameof(MetersCentimeters));
    }

    /// <summary>
    /// The parameter type ids name the same parameters as the BuiltInParameter members.
    /// </summary>
    public static class ParameterTypeId
    {
        public static ForgeTypeId ViewportAttrLabelTag => new ForgeTypeId(nameof(BuiltInParameter.VIEWPORT_ATTR_LABEL_TAG));
        public static ForgeTypeId ViewportAttrShowLabel => new ForgeTypeId(nameof(BuiltInParameter.VIEWPORT_ATTR_SHOW_LABEL));
    }

    /// <summary>
    /// The document's units: lengths are shown in the unit named by the file's lengthUnit attribute (feet when not given).
    /// </summary>
    public class Units
    {
        private readonly string _lengthUnit;

        internal Units(string lengthUnit)
        {
            _lengthUnit = lengthUnit;
        }

        /// <summary>
        /// Any spec other than length gives feet here, while Revit gives the unit set for that
        /// spec.
        /// </summary>
        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId) => new FormatOptions(specTypeId.Equals(SpecTypeId.Length) ? _lengthUnit : nameof(UnitTypeId.Feet));
    }

    public class FormatOptions
    {
        private readonly string _unit;

        internal FormatOptions(string unit)
        {
            _unit = unit;
        }

        public ForgeTypeId GetUnitTypeId() => new ForgeTypeId(_unit);
    }

    public class Settings
    {
        private readonly Document _document;

        internal Settings(Document document)
        {
            _document = document;
        }

        public Categories Categories => new Categories();

        public Electrical.ElectricalSetting ElectricalSetting => new Electrical.ElectricalSetting(_document);
    }

    public class Categories : IEnumerable
    {
        internal Categories()
        {
        }

        /// <summary>
        /// Each call makes a new Category named by the enum member, such as "OST_Lines", rather
        /// than returning Revit's document category with its display name.
        /// </summary>
        public Category get_Item(BuiltInCategory categoryId) => new Category(categoryId.ToString());

        public IEnumerator GetEnumerator() => Enum.GetValues(typeof(BuiltInCategory)).Cast<BuiltInCategory>().Where(c => c != BuiltInCategory.INVALID).Select(get_Item).GetEnumerator();
    }

    public class CategorySet : IEnumerable
    {
        private readonly List<Category> _categories = new List<Category>();

        public CategorySet()
        {
        }

        public int Size => _categories.Count;

        public bool IsEmpty => _categories.Count == 0;

        public bool Insert(Category item)
        {
            if (_categories.Contains(item)) { return false; }
            _categories.Add(item);
            return true;
        }

        public bool Contains(Category item) => _categories.Contains(item);

        public IEnumerator GetEnumerator() => _categories.GetEnumerator();
    }

    public abstract class Binding
    {
    }

    public abstract class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories)
        {
            Categories = categories;
        }

        public CategorySet Categories { get; set; }
    }

    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding(CategorySet categories)
            : base(categories)
        {
        }
    }

    public class TypeBinding : ElementBinding
    {
        public TypeBinding(CategorySet categories)
            : base(categories)
        {
        }
    }

    /// <summary>
    /// The bindings of parameter definitions (by name) to categories in a document.
    /// </summary>
    public class BindingMap : IEnumerable
    {
        private readonly List<KeyValuePair<Definition, Binding>> _bindings = new List<KeyValuePair<Definition, Binding>>();

        internal BindingMap()
        {
        }

        public int Size => _bindings.Count;

        [IndexerName("Binding")]
        public Binding this[Definition key] => get_Item(key);

        public Binding get_Item(Definition key) => _bindings.FirstOrDefault(b => b.Key.Name == key.Name).Value;

        public bool Contains(Definition key) => get_Item(key) != null;

        public bool Insert(Definition key, Binding item, BuiltInParameterGroup parameterGroup)
        {
            if (Contains(key)) { return false; }
            _bindings.Add(new KeyValuePair<Definition, Binding>(key, item));
            return true;
        }

        /// <summary>
        /// The group id is ignored here, whereas Revit files the parameter under that group.
        /// </summary>
        public bool Insert(Definition key, Binding item, ForgeTypeId groupTypeId) => Insert(key, item, BuiltInParameterGroup.INVALID);

        public bool Insert(Definition key, Binding item) => Insert(key, item, BuiltInParameterGroup.INVALID);

        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(_bindings.ToList());

        public IEnumerator GetEnumerator() => _bindings.Select(b => b.Value).GetEnumerator();
    }

    public class DefinitionBindingMapIterator
    {
        private readonly List<KeyValuePair<Definition, Binding>> _bindings;
        private int _index = -1;

        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, Binding>> bindings)
        {
            _bindings = bindings;
        }

        public bool MoveNext() => ++_index < _bindings.Count;

        public void Reset() => _index = -1;

        public Definition Key => _bindings[_index].Key;

        public object Current => _bindings[_index].Value;
    }

    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, Guid guid, bool visible, string description, DefinitionGroup group)
            : base(name)
        {
            GUID = guid;
            Visible = visible;
            Description = description;
            OwnerGroup = group;
        }

        public Guid GUID { get; }

        public bool Visible { get; }

        public string Description { get; }

        public DefinitionGroup OwnerGroup { get; }
    }

    /// <summary>
    /// A shared parameter file, read from its tab-separated text: "GROUP id name" and
    /// "PARAM guid name datatype datacategory group visible description usermodifiable" lines (the lines starting
    /// with '#' or '*' are comments and headers).
    /// </summary>
    public class DefinitionFile
    {
        internal DefinitionFile(string filename)
        {
            Filename = filename;
            var lines = File.ReadAllLines(filename).Where(l => !l.StartsWith("#") && !l.StartsWith("*")).Select(l => l.Split('\t')).ToList();
            var groups = lines.Where(f => f[0] == "GROUP").ToDictionary(f => f[1], f => new DefinitionGroup(f[2]));
            foreach (var f in lines.Where(f => f[0] == "PARAM"))
            {
                var group = groups[f[5]];
                // A datatype this enum has no member for, such as Revit's material or angle types,
                // is read as Text, and a PARAM line naming a group id that has no GROUP line
                // throws KeyNotFoundException.
                group.Definitions.Items.Add(new ExternalDefinition(f[2], Guid.Parse(f[1]), f.Length <= 6 || f[6] != "0", f.Length > 7 ? f[7] : string.Empty, group)
                {
                    ParameterType = Enum.TryParse(f[3], true, out ParameterType type) ? type : ParameterType.Text
                });
            }
            Groups = new DefinitionGroups(groups.Values);
        }

        public string Filename { get; }

        public DefinitionGroups Groups { get; }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        private readonly List<DefinitionGroup> _groups;

        internal DefinitionGroups(IEnumerable<DefinitionGroup> groups)
        {
            _groups = groups.ToList();
        }

        public int Size => _groups.Count;

        public DefinitionGroup get_Item(string name) => _groups.FirstOrDefault(g => g.Name == name);

        public IEnumerator<DefinitionGroup> GetEnumerator() => _groups.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public Definitions Definitions { get; } = new Definitions();
    }

    public class Definitions : IEnumerable<Definition>
    {
        internal readonly List<Definition> Items = new List<Definition>();

        internal Definitions()
        {
        }

        public int Size => Items.Count;

        public Definition get_Item(string name) => Items.FirstOrDefault(d => d.Name == name);

        public IEnumerator<Definition> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// The types of a family document: its FamilySymbol elements.
    /// </summary>
    public class FamilyManager
    {
        private readonly Document _document;

        internal FamilyManager(Document document)
        {
            _document = document;
        }

        public FamilyTypeSet Types => new FamilyTypeSet(_document.Elements.OfType<FamilySymbol>().Select(s => new FamilyType(s.Name)));

        /// <summary>
        /// This gives the first FamilySymbol's name, not the type Revit has current in the family;
        /// each read also builds new FamilyType objects.
        /// </summary>
        public FamilyType CurrentType => Types.Cast<FamilyType>().FirstOrDefault();
    }

    public class FamilyType
    {
        internal FamilyType(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class FamilyTypeSet : IEnumerable
    {
        private readonly List<FamilyType> _types;

        internal FamilyTypeSet(IEnumerable<FamilyType> types)
        {
            _types = types.ToList();
        }

        public int Size => _types.Count;

        public IEnumerator GetEnumerator() => _types.GetEnumerator();
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Application
    {
        internal Application()
        {
        }

        public CategorySet NewCategorySet() => new CategorySet();

        public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);

        public TypeBinding NewTypeBinding(CategorySet categorySet) => new TypeBinding(categorySet);
    }

    public class Document
    {
        private readonly DB.Document _document;

        internal Document(DB.Document document)
        {
            _document = document;
        }

        /// <summary>
        /// No check of the view is made here, whereas Revit throws for a view that cannot hold
        /// detail curves.
        /// </summary>
        public DetailCurve NewDetailCurve(View view, Curve geometryCurve)
        {
            var curve = (DetailCurve)_document.Add(new DetailLine { OwnerViewId = view.Id, CategoryValue = nameof(BuiltInCategory.OST_Lines) });
            curve.InitName("Detail Line");
            // Only the curve's two endpoints are kept, so an arc gives a straight detail line,
            // whereas Revit keeps the curve as given.
            curve.Set("Start", geometryCurve.GetEndPoint(0));
            curve.Set("End", geometryCurve.GetEndPoint(1));
            return curve;
        }
    }
}
