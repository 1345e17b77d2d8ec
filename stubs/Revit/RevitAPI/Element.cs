// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// An element of a document; its kind is the stand-in class it was read as (OfClass filters on it). The typed
    /// properties of the element classes read and write the element's parameters of the same name.
    /// </summary>
    public class Element
    {
        internal readonly List<Parameter> ParameterList = new List<Parameter>();
        internal readonly Dictionary<string, ElementId> Refs = new Dictionary<string, ElementId>();
        private string _name;

        internal Element()
        {
        }

        public ElementId Id { get; internal set; }

        public string Name
        {
            get { return _name; }
            set { Document?.CheckModifiable(); _name = value; }
        }

        internal void InitName(string name) => _name = name;

        public Document Document { get; internal set; }

        /// <summary>
        /// The element's category: the BuiltInCategory name given in the file.
        /// </summary>
        public Category Category => CategoryValue == null ? null : new Category(CategoryValue);

        internal string CategoryValue { get; set; }

        internal ElementId TypeId { get; set; }

        public ElementId OwnerViewId { get; internal set; }

        public ElementId GroupId { get; internal set; } = ElementId.InvalidElementId;

        public bool ViewSpecific => OwnerViewId != null;

        public bool IsValidObject => Document != null && Document.Elements.Contains(this);

        /// <summary>
        /// Built from the document's title and the id in eight hex digits. In Revit, the part
        /// before the id is a GUID-based string, not the title.
        /// </summary>
        public string UniqueId => Document.Title + "-" + Id.IntegerValue.ToString("x8");

        public ElementId LevelId => GetRef("Level");

        public WorksetId WorksetId => new WorksetId(Get<int?>(nameof(WorksetId)) ?? -1);

        /// <summary>
        /// Only a LocationPoint or null comes back here. Revit also gives a LocationCurve for walls
        /// and other line-based elements.
        /// </summary>
        public Location Location => Get<XYZ>("Point") is XYZ point ? new LocationPoint(point) : null;

        public ElementId GetTypeId() => TypeId ?? ElementId.InvalidElementId;

        /// <summary>
        /// Any id is accepted here without a check that the element can take that type, whereas
        /// Revit throws for a type that is not valid. Revit's method also returns an ElementId,
        /// while this one returns nothing.
        /// </summary>
        public void ChangeTypeId(ElementId typeId)
        {
            Document.CheckModifiable();
            TypeId = typeId;
        }

        /// <summary>
        /// The types of the same class as the element's type.
        /// </summary>
        public ICollection<ElementId> GetValidTypes()
        {
            var type = Document.GetElement(GetTypeId());
            // Lists every element of the current type's class, the current type included, without
            // Revit's check of which types this element can really be changed to.
            return type == null ? new List<ElementId>() : Document.Elements.Where(e => e.GetType() == type.GetType()).Select(e => e.Id).ToList();
        }

        public Parameter LookupParameter(string name) => ParameterList.FirstOrDefault(p => p.Definition.Name == name);

        public Parameter get_Parameter(BuiltInParameter parameterId) => LookupParameter(parameterId.ToString());

        public Parameter GetParameter(ForgeTypeId parameterTypeId) => LookupParameter(parameterTypeId.TypeId);

        public ParameterSet Parameters => new ParameterSet(ParameterList);

        public IList<Parameter> GetOrderedParameters() => ParameterList.ToList();

        internal ElementId GetRef(string name) => Refs.TryGetValue(name, out var id) ? id : ElementId.InvalidElementId;

        internal void SetRef(string name, ElementId id)
        {
            Document?.CheckModifiable();
            Refs[name] = id;
        }

        internal T Get<T>(string name)
        {
            var value = LookupParameter(name)?.RawValue;
            if (value == null) { return default(T); }
            if (typeof(T) == typeof(Color)) { return (T)(object)Color.Parse((string)value); }
            if (typeof(T) == typeof(XYZ)) { var xyz = ((string)value).Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray(); return (T)(object)new XYZ(xyz[0], xyz[1], xyz[2]); }
            if (typeof(T) == typeof(bool)) { return (T)(object)((int)value != 0); }
            if (typeof(T).IsEnum) { return (T)Enum.ToObject(typeof(T), (int)value); }
            return (T)value;
        }

        internal void Set(string name, object value)
        {
            Document?.CheckModifiable();
            if (value is Color color) { value = color.ToString(); }
            else if (value is XYZ xyz) { value = string.Join(",", new[] { xyz.X, xyz.Y, xyz.Z }.Select(v => v.ToString("R", CultureInfo.InvariantCulture))); }
            else if (value is bool flag) { value = flag ? 1 : 0; }
            else if (value != null && value.GetType().IsEnum) { value = Convert.ToInt32(value, CultureInfo.InvariantCulture); }
            var parameter = LookupParameter(name);
            if (parameter == null)
            {
                var storage = value is int ? StorageType.Integer : value is double ? StorageType.Double : value is ElementId ? StorageType.ElementId : StorageType.String;
                ParameterList.Add(new Parameter(this, name, storage, value, false));
            }
            else
            {
                parameter.RawValue = value;
            }
        }

        /// <summary>
        /// A copy of the element, with its parameters, added to another document.
        /// </summary>
        internal Element CopyInto(Document target)
        {
            var copy = (Element)Activator.CreateInstance(GetType(), true);
            copy._name = _name;
            copy.CategoryValue = CategoryValue;
            copy.TypeId = TypeId;
            copy.OwnerViewId = OwnerViewId;
            foreach (var reference in Refs) { copy.Refs[reference.Key] = reference.Value; }
            copy.ParameterList.AddRange(ParameterList.Select(p => new Parameter(copy, p.Definition.Name, p.StorageType, p.RawValue, p.IsReadOnly) { GUID = p.GUID }));
            return target.Add(copy);
        }
    }

    public class ElementType : Element
    {
        internal ElementType()
        {
        }

        public string FamilyName => Get<string>(nameof(FamilyName)) ?? GetType().Name;

        /// <summary>
        /// A blank preview image of the asked size (the stand-in renders nothing).
        /// </summary>
        public System.Drawing.Bitmap GetPreviewImage(System.Drawing.Size size) => new System.Drawing.Bitmap(size.Width, size.Height);
    }

    public class Category
    {
        internal Category(string builtInCategory)
        {
            BuiltInCategory category;
            if (!Enum.TryParse(builtInCategory, out category)) { category = (BuiltInCategory)int.Parse(builtInCategory, CultureInfo.InvariantCulture); }
            Id = new ElementId(category);
            // The name is the enum member without its OST_ prefix, not the localized display name
            // that Revit gives a category.
            Name = category.ToString().Replace("OST_", "");
        }

        public ElementId Id { get; }

        public string Name { get; }

        public override bool Equals(object obj) => obj is Category other && other.Id == Id;

        public override int GetHashCode() => Id.GetHashCode();
    }

    public enum StorageType
    {
        None,
        Integer,
        Double,
        String,
        ElementId
    }

    public class Definition
    {
        internal Definition(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public ParameterType ParameterType { get; internal set; } = ParameterType.Text;

        public BuiltInParameterGroup ParameterGroup { get; internal set; } = BuiltInParameterGroup.INVALID;

        public ForgeTypeId GetDataType() => new ForgeTypeId(ParameterType.ToString());

        public ForgeTypeId GetGroupTypeId() => new ForgeTypeId(ParameterGroup == BuiltInParameterGroup.INVALID ? string.Empty : ParameterGroup.ToString());
    }

    public class InternalDefinition : Definition
    {
        internal InternalDefinition(string name)
            : base(name)
        {
        }

        public bool Visible { get; internal set; } = true;
    }

    public class Parameter
    {
        internal Parameter(Element element, string name, StorageType storageType, object value, bool isReadOnly)
        {
            Element = element;
            Definition = new InternalDefinition(name);
            StorageType = storageType;
            RawValue = value;
            IsReadOnly = isReadOnly;
            BuiltInParameter builtIn;
            Id = Enum.TryParse(name, out builtIn) ? new ElementId(builtIn) : ElementId.InvalidElementId;
        }

        public Element Element { get; }

        public Definition Definition { get; }

        public ElementId Id { get; }

        public StorageType StorageType { get; }

        public bool IsReadOnly { get; }

        public Guid GUID { get; internal set; }

        public bool IsShared => GUID != Guid.Empty;

        public bool HasValue => RawValue != null;

        internal object RawValue { get; set; }

        public string AsString() => StorageType == StorageType.String ? (string)RawValue : null;

        public int AsInteger() => StorageType == StorageType.Integer && RawValue != null ? (int)RawValue : 0;

        public double AsDouble() => StorageType == StorageType.Double && RawValue != null ? (double)RawValue : 0;

        public ElementId AsElementId() => StorageType == StorageType.ElementId ? (ElementId)RawValue ?? ElementId.InvalidElementId : null;

        /// <summary>
        /// Gives the raw value as invariant text, with no unit conversion, formatting or rounding.
        /// Revit instead formats the value in the document's display units.
        /// </summary>
        public string AsValueString() => RawValue is double d ? d.ToString(CultureInfo.InvariantCulture) : RawValue?.ToString();

        /// <summary>
        /// A number's unit is the length unit that its document displays.
        /// </summary>
        public ForgeTypeId GetUnitTypeId() => StorageType == StorageType.Double ? new ForgeTypeId(Element.Document?.LengthUnit ?? nameof(UnitTypeId.Feet)) : throw new InvalidOperationException("The parameter has no unit.");

        public bool Set(string value) => SetValue(StorageType.String, value);

        public bool Set(int value) => SetValue(StorageType.Integer, value);

        public bool Set(double value) => SetValue(StorageType.Double, value);

        public bool Set(ElementId value) => SetValue(StorageType.ElementId, value);

        /// <summary>
        /// Sets the value from its text, as AsValueString gives it.
        /// </summary>
        public bool SetValueString(string text)
        {
            try
            {
                return SetValue(StorageType, DocumentFile.Parse(StorageType, text));
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private bool SetValue(StorageType storageType, object value)
        {
            if (storageType != StorageType || IsReadOnly) { return false; }
            Element.Document.CheckModifiable();
            RawValue = value;
            return true;
        }
    }

    public class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> _parameters;

        internal ParameterSet(IEnumerable<Parameter> parameters)
        {
            _parameters = parameters.ToList();
        }

        public int Size => _parameters.Count;

        public IEnumerator GetEnumerator() => _parameters.GetEnumerator();
    }
}
