// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>
    /// The session: the open documents and the document events. The host (RevitHost) creates it.
    /// </summary>
    public class Application
    {
        private readonly List<Document> _documents = new List<Document>();

        internal Application(string versionNumber)
        {
            VersionNumber = versionNumber;
        }

        public string VersionNumber { get; }

        /// <summary>
        /// The build is always VersionNumber with a fixed suffix, unlike Revit, which reports the
        /// build actually installed.
        /// </summary>
        public string VersionBuild => VersionNumber + "0000_0000";

        /// <summary>
        /// This is always VersionNumber plus ".0", so "2021" gives "2021.0"; Revit reports the
        /// installed update instead.
        /// </summary>
        public string SubVersionNumber => VersionNumber + ".0";

        /// <summary>
        /// The language is always English_USA, unlike Revit, which reports the language the session
        /// runs in.
        /// </summary>
        public Autodesk.Revit.ApplicationServices.LanguageType Language => LanguageType.English_USA;

        /// <summary>
        /// The folder is under the temp path, unlike Revit, whose all-users add-ins folder is under
        /// the machine's program data folder; nothing here creates it.
        /// </summary>
        public string AllUsersAddinsLocation => System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Revit", "Addins", VersionNumber);

        /// <summary>
        /// The journal of this session: a file in the temp folder, or the one the host was given.
        /// </summary>
        public string RecordingJournalFilename { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "journal." + System.Diagnostics.Process.GetCurrentProcess().Id + ".txt");

        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized;
        public event EventHandler<DocumentOpeningEventArgs> DocumentOpening;
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving;
        public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs;
        public event EventHandler<DocumentSavedAsEventArgs> DocumentSavedAs;
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral;
        public event EventHandler<DocumentSynchronizedWithCentralEventArgs> DocumentSynchronizedWithCentral;
        public event EventHandler<DocumentPrintingEventArgs> DocumentPrinting;
        public event EventHandler<DocumentPrintedEventArgs> DocumentPrinted;

        public DocumentSet Documents => new DocumentSet(_documents);

        public Creation.Application Create { get; } = new Creation.Application();

        public string SharedParametersFilename { get; set; } = string.Empty;

        /// <summary>
        /// The shared parameter file named by SharedParametersFilename; null when it is not set or does not exist.
        /// </summary>
        public DefinitionFile OpenSharedParameterFile() => File.Exists(SharedParametersFilename) ? new DefinitionFile(SharedParametersFilename) : null;

        /// <summary>
        /// The appearance assets of the open documents.
        /// </summary>
        public IList<DB.Visual.Asset> GetAssets(AssetType assetType) =>
            assetType == AssetType.Appearance ? _documents.SelectMany(d => d.Elements.OfType<AppearanceAssetElement>()).Select(a => a.GetRenderingAsset()).ToList() : new List<DB.Visual.Asset>();

        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing;

        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentSavedEventArgs> DocumentSaved;

        /// <summary>
        /// Opens a document saved in the stand-in's file format; a document that is already open is returned as it is.
        /// </summary>
        public Document OpenDocumentFile(string fileName)
        {
            var open = _documents.FirstOrDefault(d => string.Equals(Path.GetFullPath(d.PathName), Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase));
            if (open != null) { return open; }
            if (!File.Exists(fileName)) { throw new FileNotFoundException("The document does not exist.", fileName); }
            DocumentOpening?.Invoke(this, new DocumentOpeningEventArgs(fileName, string.Equals(Path.GetExtension(fileName), ".rfa", StringComparison.OrdinalIgnoreCase) ? DocumentType.Family : DocumentType.Project));
            var document = DocumentFile.Read(this, fileName);
            _documents.Add(document);
            DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(document));
            return document;
        }

        public Document OpenDocumentFile(ModelPath modelPath, OpenOptions openOptions)
        {
            var document = OpenDocumentFile(ModelPathUtils.ConvertModelPathToUserVisiblePath(modelPath));
            if (openOptions.DetachFromCentralOption != DetachFromCentralOption.DoNotDetach) { document.IsWorkshared = openOptions.DetachFromCentralOption == DetachFromCentralOption.DetachAndPreserveWorksets; }
            return document;
        }

        /// <summary>
        /// A new empty document that will be saved at the given path (a family when it ends in .rfa).
        /// </summary>
        internal Document NewDocument(string fileName)
        {
            var document = new Document(this, fileName, string.Equals(Path.GetExtension(fileName), ".rfa", StringComparison.OrdinalIgnoreCase));
            _documents.Add(document);
            DocumentCreated?.Invoke(this, new DocumentCreatedEventArgs(document));
            return document;
        }

        /// <summary>
        /// A new project as the default template makes it: in the given units, with a drafting view type, a text type and a
        /// filled region type.
        /// </summary>
        public Document NewProjectDocument(UnitSystem unitSystem)
        {
            // Unlike Revit, where a new project has an empty PathName until it is saved, this stub
            // gives it a path in the temp folder. The number is the count of open documents plus
            // one, so with two open the name is Project3.rvt, and after a close a name can repeat.
            var document = NewDocument(Path.Combine(Path.GetTempPath(), "Project" + (_documents.Count + 1) + ".rvt"));
            document.LengthUnit = unitSystem == UnitSystem.Metric ? "Millimeters" : "Feet";
            var textType = new TextNoteType();
            textType.Set(nameof(BuiltInParameter.TEXT_SIZE), 2.5 / 304.8);
            var regionType = new FilledRegionType();
            regionType.Set(nameof(BuiltInParameter.FILL_PATTERN_ID_PARAM), ElementId.InvalidElementId);
            foreach (var type in new ElementType[] { new ViewFamilyType { ViewFamily = ViewFamily.Drafting }, textType, regionType })
            {
                type.Document = document;
                type.Id = new ElementId(++document.LastId);
                type.InitName(type is ViewFamilyType ? "Drafting View" : type is TextNoteType ? "2.5mm Arial" : "Solid Black");
                document.Elements.Add(type);
            }
            return document;
        }

        internal void Close(Document document)
        {
            DocumentClosing?.Invoke(this, new DocumentClosingEventArgs(document));
            _documents.Remove(document);
            Closed?.Invoke(this, new DocumentClosingEventArgs(document));
        }

        /// <summary>
        /// A document has closed (the host's own notice: the UI forgets its views only then).
        /// </summary>
        internal event EventHandler<DocumentClosingEventArgs> Closed;

        internal void ProcessFailures(FailuresAccessor accessor)
        {
            FailuresProcessing?.Invoke(this, new FailuresProcessingEventArgs(accessor));
        }

        internal void Saving(Document document, bool saveAs)
        {
            if (saveAs) { DocumentSavingAs?.Invoke(this, new DocumentSavingAsEventArgs(document)); }
            else { DocumentSaving?.Invoke(this, new DocumentSavingEventArgs(document)); }
        }

        internal void Saved(Document document, bool saveAs)
        {
            if (saveAs) { DocumentSavedAs?.Invoke(this, new DocumentSavedAsEventArgs(document)); }
            else { DocumentSaved?.Invoke(this, new DocumentSavedEventArgs(document)); }
        }

        internal void Changed(Document document, ICollection<ElementId> added, ICollection<ElementId> deleted, ICollection<ElementId> modified)
        {
            DocumentChanged?.Invoke(this, new DocumentChangedEventArgs(document, added, deleted, modified));
        }

        /// <summary>
        /// A synchronisation with the central model: the stand-in keeps no central model, so only its events happen.
        /// </summary>
        internal void Synchronize(Document document)
        {
            DocumentSynchronizingWithCentral?.Invoke(this, new DocumentSynchronizingWithCentralEventArgs(document));
            DocumentSynchronizedWithCentral?.Invoke(this, new DocumentSynchronizedWithCentralEventArgs(document));
        }

        /// <summary>
        /// Prints views of the document: nothing is rendered; view templates fail. Returns the failed ones.
        /// </summary>
        internal IList<ElementId> Print(Document document, IList<ElementId> ids)
        {
            DocumentPrinting?.Invoke(this, new DocumentPrintingEventArgs(document, ids));
            IList<ElementId> failed = ids.Where(id => (document.GetElement(id) as View)?.IsTemplate != false).ToList();
            DocumentPrinted?.Invoke(this, new DocumentPrintedEventArgs(document, failed));
            return failed;
        }

        internal void Initialized()
        {
            ApplicationInitialized?.Invoke(this, new ApplicationInitializedEventArgs());
        }
    }

    /// <summary>
    /// The application as an add-in sees it during start-up.
    /// </summary>
    public class ControlledApplication
    {
        private readonly Application _application;

        internal ControlledApplication(Application application)
        {
            _application = application;
        }

        public string VersionNumber => _application.VersionNumber;

        public string VersionBuild => _application.VersionBuild;

        public string SubVersionNumber => _application.SubVersionNumber;

        public LanguageType Language => _application.Language;

        public string AllUsersAddinsLocation => _application.AllUsersAddinsLocation;

        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized { add { _application.ApplicationInitialized += value; } remove { _application.ApplicationInitialized -= value; } }
        public event EventHandler<DocumentOpeningEventArgs> DocumentOpening { add { _application.DocumentOpening += value; } remove { _application.DocumentOpening -= value; } }
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged { add { _application.DocumentChanged += value; } remove { _application.DocumentChanged -= value; } }
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving { add { _application.DocumentSaving += value; } remove { _application.DocumentSaving -= value; } }
        public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs { add { _application.DocumentSavingAs += value; } remove { _application.DocumentSavingAs -= value; } }
        public event EventHandler<DocumentSavedAsEventArgs> DocumentSavedAs { add { _application.DocumentSavedAs += value; } remove { _application.DocumentSavedAs -= value; } }
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral { add { _application.DocumentSynchronizingWithCentral += value; } remove { _application.DocumentSynchronizingWithCentral -= value; } }
        public event EventHandler<DocumentSynchronizedWithCentralEventArgs> DocumentSynchronizedWithCentral { add { _application.DocumentSynchronizedWithCentral += value; } remove { _application.DocumentSynchronizedWithCentral -= value; } }
        public event EventHandler<DocumentPrintingEventArgs> DocumentPrinting { add { _application.DocumentPrinting += value; } remove { _application.DocumentPrinting -= value; } }
        public event EventHandler<DocumentPrintedEventArgs> DocumentPrinted { add { _application.DocumentPrinted += value; } remove { _application.DocumentPrinted -= value; } }

        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened { add { _application.DocumentOpened += value; } remove { _application.DocumentOpened -= value; } }
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated { add { _application.DocumentCreated += value; } remove { _application.DocumentCreated -= value; } }
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing { add { _application.DocumentClosing += value; } remove { _application.DocumentClosing -= value; } }
        public event EventHandler<DocumentSavedEventArgs> DocumentSaved { add { _application.DocumentSaved += value; } remove { _application.DocumentSaved -= value; } }
        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing { add { _application.FailuresProcessing += value; } remove { _application.FailuresProcessing -= value; } }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>
    /// Revit's LanguageType has a member for each supported language; this stub has only these two.
    /// </summary>
    public enum LanguageType
    {
        Unknown = -1,
        English_USA = 0
    }
}

namespace Autodesk.Revit.DB
{
    public class DocumentSet : IEnumerable<Document>
    {
        private readonly List<Document> _documents;

        internal DocumentSet(IEnumerable<Document> documents)
        {
            _documents = documents.ToList();
        }

        public int Size => _documents.Count;

        public bool IsEmpty => _documents.Count == 0;

        public IEnumerator<Document> GetEnumerator() => _documents.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class DocumentOpenedEventArgs : EventArgs
    {
        internal DocumentOpenedEventArgs(Document document) { Document = document; }

        public Document Document { get; }
    }

    public class DocumentCreatedEventArgs : EventArgs
    {
        internal DocumentCreatedEventArgs(Document document) { Document = document; }

        public Document Document { get; }
    }

    public class DocumentClosingEventArgs : EventArgs
    {
        internal DocumentClosingEventArgs(Document document) { Document = document; }

        public Document Document { get; }
    }

    public class DocumentSavedEventArgs : EventArgs
    {
        internal DocumentSavedEventArgs(Document document) { Document = document; }

        public Document Document { get; }
    }
}
