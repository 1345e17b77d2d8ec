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
        internal List<Workset> Worksets = new List<Workset>();
        internal List<FailureMessage> Warnings = new List<FailureMessage>();
        internal string CentralPath;
        internal List<System.Xml.Linq.XElement> Links = new List<System.Xml.Linq.XElement>();
        internal ElementId ActiveViewId;
        // The highest id given: ids are never given twice, even after a deletion or a rollback.
        internal int LastId;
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

        public bool IsValidObject => Application.Documents.Contains(this);

        public bool IsWorkshared { get; internal set; }

        public bool IsModified { get; internal set; }

        public Creation.Document Create => new Creation.Document(this);

        public Settings Settings => new Settings(this);

        public BindingMap ParameterBindings { get; } = new BindingMap();

        public FamilyManager FamilyManager => IsFamilyDocument ? new FamilyManager(this) : null;

        /// <summary>
        /// The family a family document defines: its first Family element.
        /// </summary>
        public Family OwnerFamily => IsFamilyDocument ? Elements.OfType<Family>().FirstOrDefault() : null;

        public Element GetElement(ElementId id) => Elements.FirstOrDefault(e => e.Id == id);

        /// <summary>
        /// The view made active last, else the first view that is not a template.
        /// </summary>
        public View ActiveView => GetElement(ActiveViewId ?? ElementId.InvalidElementId) as View ?? Elements.OfType<View>().FirstOrDefault(v => !v.IsTemplate);

        public ProjectLocation ActiveProjectLocation => Elements.OfType<ProjectLocation>().FirstOrDefault();

        public WorksetTable GetWorksetTable() => new WorksetTable(this);

        public WorksetId GetWorksetId(ElementId id) => GetElement(id)?.WorksetId ?? WorksetId.InvalidWorksetId;

        public IList<FailureMessage> GetWarnings() => Warnings.ToList();

        /// <summary>
        /// The central model of a workshared document (the file's central attribute); null otherwise.
        /// </summary>
        public ModelPath GetWorksharingCentralModelPath() => IsWorkshared && CentralPath != null ? ModelPathUtils.ConvertUserVisiblePathToModelPath(CentralPath) : null;

        internal string LengthUnit { get; set; } = "Feet";

        public Units GetUnits() => new Units(LengthUnit);

        public UnitSystem DisplayUnitSystem => LengthUnit == "Feet" || LengthUnit == "FeetFractionalInches" || LengthUnit == "Inches" ? UnitSystem.Imperial : UnitSystem.Metric;

        public ICollection<ElementId> Delete(ElementId elementId) => Delete(new List<ElementId> { elementId });

        /// <summary>
        /// Deletes the elements, with the elements that their views own.
        /// </summary>
        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            CheckModifiable();
            var deleted = Elements.Where(e => elementIds.Contains(e.Id) || (e.OwnerViewId != null && elementIds.Contains(e.OwnerViewId))).Select(e => e.Id).ToList();
            Elements.RemoveAll(e => deleted.Contains(e.Id));
            return deleted;
        }

        /// <summary>
        /// Loads the family of a family document file into this document, with its types (FamilySymbol elements).
        /// When a family of that name is there already, the load options decide whether it is loaded again.
        /// </summary>
        public bool LoadFamily(string filename, IFamilyLoadOptions familyLoadOptions, out Family family)
        {
            return LoadFamilyTypes(filename, null, familyLoadOptions, out family) > 0;
        }

        public bool LoadFamily(string filename, out Family family) => LoadFamily(filename, null, out family);

        public bool LoadFamilySymbol(string filename, string name) => LoadFamilySymbol(filename, name, null, out _);

        public bool LoadFamilySymbol(string filename, string name, IFamilyLoadOptions familyLoadOptions, out FamilySymbol symbol)
        {
            symbol = null;
            if (LoadFamilyTypes(filename, name, familyLoadOptions, out Family family) == 0) { return false; }
            symbol = Elements.OfType<FamilySymbol>().FirstOrDefault(s => s.FamilyId == family.Id && s.Name == name);
            return symbol != null;
        }

        private int LoadFamilyTypes(string filename, string typeName, IFamilyLoadOptions familyLoadOptions, out Family family)
        {
            CheckModifiable();
            var source = DocumentFile.Read(Application, filename);
            string name = Path.GetFileNameWithoutExtension(filename);
            family = Elements.OfType<Family>().FirstOrDefault(f => f.Name == name);
            var types = source.Elements.OfType<FamilySymbol>().Where(t => typeName == null || t.Name == typeName).ToList();
            if (family != null)
            {
                var existing = family;
                bool inUse = Elements.OfType<FamilyInstance>().Any(i => i.Symbol?.FamilyId == existing.Id);
                if (familyLoadOptions == null || !familyLoadOptions.OnFamilyFound(inUse, out bool overwriteParameterValues))
                {
                    family = null;
                    return 0;
                }
                types = types.Where(t => !Elements.OfType<FamilySymbol>().Any(s => s.FamilyId == existing.Id && s.Name == t.Name)).ToList();
            }
            else
            {
                family = (Family)Add(new Family { CategoryValue = source.OwnerFamily?.CategoryValue });
                family.InitName(name);
            }
            foreach (var type in types)
            {
                ((FamilySymbol)type.CopyInto(this)).FamilyId = family.Id;
            }
            return Math.Max(types.Count, 1);
        }

        public void ExportImage(ImageExportOptions options)
        {
            foreach (var id in options.ViewsAndSheets)
            {
                string file = options.FilePath + " - " + GetElement(id)?.Name + ".png";
                using (var bitmap = new System.Drawing.Bitmap(options.PixelSize, options.PixelSize))
                {
                    bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
        }

        public void Save() => Save(false);

        public void SaveAs(string filepath)
        {
            PathName = filepath;
            Save(true);
        }

        private void Save(bool saveAs)
        {
            if (OpenTransaction != null) { throw new InvalidOperationException("A transaction is open."); }
            Application.Saving(this, saveAs);
            DocumentFile.Write(this, PathName);
            IsModified = false;
            Application.Saved(this, saveAs);
        }

        public bool Close() => Close(true);

        public bool Close(bool saveModified)
        {
            if (OpenTransaction != null) { throw new InvalidOperationException("A transaction is open."); }
            if (saveModified && IsModified) { Save(false); }
            Application.Close(this);
            return true;
        }

        internal void CheckModifiable()
        {
            if (OpenTransaction == null) { throw new Exceptions.ModificationOutsideTransactionException(); }
            IsModified = true;
        }

        internal Element Add(Element element)
        {
            CheckModifiable();
            element.Document = this;
            element.Id = new ElementId(++LastId);
            Elements.Add(element);
            return element;
        }
    }

    public class ElementId : IEquatable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public ElementId(long id)
            : this((int)id)
        {
        }

        public ElementId(BuiltInCategory id)
            : this((int)id)
        {
        }

        public ElementId(BuiltInParameter id)
            : this((int)id)
        {
        }

        public int IntegerValue { get; }

        public long Value => IntegerValue;

        public bool Equals(ElementId other) => !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue;

        public override bool Equals(object obj) => Equals(obj as ElementId);

        public override int GetHashCode() => IntegerValue;

        public override string ToString() => IntegerValue.ToString();

        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);

        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> _elements;

        public FilteredElementCollector(Document document)
        {
            _elements = document.Elements;
        }

        /// <summary>
        /// The elements owned by one view.
        /// </summary>
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            _elements = document.Elements.Where(e => e.OwnerViewId == viewId);
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
        {
            _elements = document.Elements.Where(e => elementIds.Contains(e.Id));
        }

        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);

        public FilteredElementCollector OfCategory(BuiltInCategory category) => OfCategoryId(new ElementId(category));

        public FilteredElementCollector OfCategoryId(ElementId categoryId) => Where(e => e.Category?.Id == categoryId);

        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);

        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));

        public FilteredElementCollector WhereElementIsViewIndependent() => Where(e => e.OwnerViewId == null);

        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.Passes);

        private FilteredElementCollector Where(Func<Element, bool> predicate)
        {
            _elements = _elements.Where(predicate);
            return this;
        }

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
    /// A sub-transaction works the same way inside an open transaction.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly Document _document;
        private string _name;
        private TransactionStatus _status = TransactionStatus.Uninitialized;
        private System.Xml.Linq.XElement _snapshot;
        private bool _wasModified;
        private Transaction _outer;
        private FailureHandlingOptions _failureHandlingOptions = new FailureHandlingOptions();

        public Transaction(Document document)
            : this(document, null)
        {
        }

        public Transaction(Document document, string name)
        {
            _document = document;
            _name = name;
        }

        internal bool IsSub { get; set; }

        public string GetName() => _name;

        public bool HasStarted() => _status == TransactionStatus.Started;

        public FailureHandlingOptions GetFailureHandlingOptions() => _failureHandlingOptions;

        public void SetFailureHandlingOptions(FailureHandlingOptions options) => _failureHandlingOptions = options;

        public TransactionStatus Start(string name)
        {
            _name = name;
            return Start();
        }

        public TransactionStatus Start()
        {
            if (IsSub ? _document.OpenTransaction == null : _document.OpenTransaction != null)
            {
                throw new InvalidOperationException(IsSub ? "A sub-transaction needs an open transaction." : "Another transaction is already open in this document.");
            }
            _snapshot = DocumentFile.ToXml(_document);
            _wasModified = _document.IsModified;
            _outer = _document.OpenTransaction;
            _document.OpenTransaction = this;
            return _status = TransactionStatus.Started;
        }

        /// <summary>
        /// The failures posted while the transaction was open (a sub-transaction hands them on to its transaction).
        /// </summary>
        internal readonly List<FailureMessageAccessor> Posted = new List<FailureMessageAccessor>();

        /// <summary>
        /// Ends the transaction; its failures go to the failures preprocessor and to the FailuresProcessing event
        /// first.
        /// </summary>
        public TransactionStatus Commit()
        {
            if (IsSub)
            {
                _outer.Posted.AddRange(Posted);
            }
            else
            {
                var accessor = new FailuresAccessor(Posted);
                _failureHandlingOptions.Preprocessor?.PreprocessFailures(accessor);
                _document.Application.ProcessFailures(accessor);
                // The warnings that no one deleted stay in the document, as Revit keeps them.
                _document.Warnings.AddRange(accessor.GetFailureMessages().Where(f => f.GetSeverity() == FailureSeverity.Warning)
                    .Select(f => new FailureMessage(f.GetDescriptionText(), f.GetSeverity(), new List<ElementId>(), new List<ElementId>())));
            }
            End();
            if (!IsSub && _outer == null) { RaiseChanged(); }
            return _status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            End();
            DocumentFile.Load(_document, _snapshot);
            _document.IsModified = _wasModified;
            return _status = TransactionStatus.RolledBack;
        }

        /// <summary>
        /// DocumentChanged, with the ids of the elements added, deleted and changed since Start.
        /// </summary>
        private void RaiseChanged()
        {
            var before = _snapshot.Elements("Element").ToDictionary(e => (int)e.Attribute("id"), e => e.ToString());
            var after = DocumentFile.ToXml(_document).Elements("Element").ToDictionary(e => (int)e.Attribute("id"), e => e.ToString());
            _document.Application.Changed(_document,
                after.Keys.Except(before.Keys).Select(i => new ElementId(i)).ToList(),
                before.Keys.Except(after.Keys).Select(i => new ElementId(i)).ToList(),
                after.Keys.Intersect(before.Keys).Where(i => after[i] != before[i]).Select(i => new ElementId(i)).ToList());
        }

        private void End()
        {
            if (!HasStarted()) { throw new InvalidOperationException("The transaction has not been started."); }
            if (_document.OpenTransaction != this) { throw new InvalidOperationException("An inner transaction is still open."); }
            _document.OpenTransaction = _outer;
        }

        public void Dispose()
        {
            if (HasStarted()) { RollBack(); }
        }
    }

    public class SubTransaction : IDisposable
    {
        private readonly Transaction _transaction;

        public SubTransaction(Document document)
        {
            _transaction = new Transaction(document) { IsSub = true };
        }

        public TransactionStatus Start() => _transaction.Start();

        public TransactionStatus Commit() => _transaction.Commit();

        public TransactionStatus RollBack() => _transaction.RollBack();

        public bool HasStarted() => _transaction.HasStarted();

        public void Dispose() => _transaction.Dispose();
    }
}
