// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// A project or family kept in memory; it is read from and saved to the stand-in's own file format (DocumentFile).
    /// </summary>
    public class Document
    {
        internal List<Element> Elements = new List<Element>();
        internal Transaction OpenTransaction;

        internal Document(Application application, string pathName, bool isFamilyDocument)
        {
            Application = application;
            PathName = pathName;
            IsFamilyDocument = isFamilyDocument;
        }

        public Application Application { get; }

        public string PathName { get; private set; }

        public string Title => Path.GetFileNameWithoutExtension(PathName);

        public bool IsFamilyDocument { get; }

        public bool IsModified { get; internal set; }

        public Element GetElement(ElementId id) => Elements.FirstOrDefault(e => e.Id == id);

        public void Save()
        {
            if (OpenTransaction != null) { throw new InvalidOperationException("A transaction is open."); }
            DocumentFile.Write(this, PathName);
            IsModified = false;
            Application.Saved(this);
        }

        public void SaveAs(string filepath)
        {
            PathName = filepath;
            Save();
        }

        public bool Close(bool saveModified)
        {
            if (OpenTransaction != null) { throw new InvalidOperationException("A transaction is open."); }
            if (saveModified && IsModified) { Save(); }
            Application.Close(this);
            return true;
        }

        internal void CheckModifiable()
        {
            if (OpenTransaction == null) { throw new Exceptions.ModificationOutsideTransactionException(); }
            IsModified = true;
        }
    }

    public class ElementId : IEquatable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public int IntegerValue { get; }

        public bool Equals(ElementId other) => !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue;

        public override bool Equals(object obj) => Equals(obj as ElementId);

        public override int GetHashCode() => IntegerValue;

        public override string ToString() => IntegerValue.ToString();

        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);

        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    /// <summary>
    /// An element of a document; its kind is the stand-in class it was read as (OfClass filters on it).
    /// </summary>
    public class Element
    {
        internal readonly List<Parameter> ParameterList = new List<Parameter>();

        internal Element()
        {
        }

        public ElementId Id { get; internal set; }

        public string Name { get; internal set; }

        public Document Document { get; internal set; }

        public Parameter LookupParameter(string name) => ParameterList.FirstOrDefault(p => p.Definition.Name == name);
    }

    public class ElementType : Element
    {
        internal ElementType()
        {
        }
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
    }

    public class Parameter
    {
        private object _value;

        internal Parameter(Element element, string name, StorageType storageType, object value, bool isReadOnly)
        {
            Element = element;
            Definition = new Definition(name);
            StorageType = storageType;
            _value = value;
            IsReadOnly = isReadOnly;
        }

        public Element Element { get; }

        public Definition Definition { get; }

        public StorageType StorageType { get; }

        public bool IsReadOnly { get; }

        public bool HasValue => _value != null;

        public string AsString() => StorageType == StorageType.String ? (string)_value : null;

        public int AsInteger() => StorageType == StorageType.Integer && _value != null ? (int)_value : 0;

        public double AsDouble() => StorageType == StorageType.Double && _value != null ? (double)_value : 0;

        public ElementId AsElementId() => StorageType == StorageType.ElementId ? (ElementId)_value ?? ElementId.InvalidElementId : null;

        public string AsValueString() => _value is double d ? d.ToString(System.Globalization.CultureInfo.InvariantCulture) : _value?.ToString();

        public bool Set(string value) => SetValue(StorageType.String, value);

        public bool Set(int value) => SetValue(StorageType.Integer, value);

        public bool Set(double value) => SetValue(StorageType.Double, value);

        public bool Set(ElementId value) => SetValue(StorageType.ElementId, value);

        private bool SetValue(StorageType storageType, object value)
        {
            if (storageType != StorageType || IsReadOnly) { return false; }
            Element.Document.CheckModifiable();
            _value = value;
            return true;
        }

        internal object RawValue => _value;
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> _elements;

        public FilteredElementCollector(Document document)
        {
            _elements = document.Elements;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            _elements = _elements.Where(type.IsInstanceOfType);
            return this;
        }

        public FilteredElementCollector WhereElementIsElementType()
        {
            _elements = _elements.Where(e => e is ElementType);
            return this;
        }

        public FilteredElementCollector WhereElementIsNotElementType()
        {
            _elements = _elements.Where(e => !(e is ElementType));
            return this;
        }

        public Element FirstElement() => _elements.FirstOrDefault();

        public IList<Element> ToElements() => _elements.ToList();

        public ICollection<ElementId> ToElementIds() => _elements.Select(e => e.Id).ToList();

        public IEnumerator<Element> GetEnumerator() => _elements.ToList().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        RolledBack,
        Committed,
        Error
    }

    /// <summary>
    /// Changes to a document are made inside a transaction; a rollback restores the document as it was at Start.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly Document _document;
        private readonly string _name;
        private TransactionStatus _status = TransactionStatus.Uninitialized;
        private System.Xml.Linq.XElement _snapshot;
        private bool _wasModified;

        public Transaction(Document document, string name)
        {
            _document = document;
            _name = name;
        }

        public string GetName() => _name;

        public TransactionStatus GetStatus() => _status;

        public bool HasStarted() => _status == TransactionStatus.Started;

        public bool HasEnded() => _status == TransactionStatus.Committed || _status == TransactionStatus.RolledBack;

        public TransactionStatus Start()
        {
            if (_document.OpenTransaction != null) { throw new InvalidOperationException("Another transaction is already open in this document."); }
            _snapshot = DocumentFile.ToXml(_document);
            _wasModified = _document.IsModified;
            _document.OpenTransaction = this;
            return _status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            if (!HasStarted()) { throw new InvalidOperationException("The transaction has not been started."); }
            _document.OpenTransaction = null;
            return _status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            if (!HasStarted()) { throw new InvalidOperationException("The transaction has not been started."); }
            DocumentFile.Load(_document, _snapshot);
            _document.IsModified = _wasModified;
            _document.OpenTransaction = null;
            return _status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (HasStarted()) { RollBack(); }
        }
    }
}
