// Stand-in for AutoCAD's application and documents (AcCoreMgd.dll), written for this project: one session, run by
// the host program (AcadHost), which raises Idle and answers the editor's prompts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    /// <summary>
    /// The running AutoCAD: its documents, its system variables and its idle moments.
    /// </summary>
    public sealed class Application
    {
        private static readonly Dictionary<string, object> SystemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            ["ACADVER"] = "24.0s (LMS Tech)",
            ["DWGNAME"] = "Drawing1.dwg",
            ["TILEMODE"] = (short)1,
            ["THICKNESS"] = 0.0,
            ["SECURELOAD"] = (short)1,
            ["TRUSTEDPATHS"] = string.Empty,
            ["LOCALE"] = "ENU",
        };

        private Application()
        {
        }

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static Version Version { get; } = new Version(24, 0, 0, 0);

        /// <summary>
        /// The AutoCAD window (a stand-in: it keeps its state and shows nothing).
        /// </summary>
        public static Autodesk.AutoCAD.Windows.Window MainWindow { get; } = new Autodesk.AutoCAD.Windows.Window();

        /// <summary>
        /// The user's profile settings, kept in memory for the session.
        /// </summary>
        public static UserConfigurationManager UserConfigurationManager { get; } = new UserConfigurationManager();

        /// <summary>
        /// Raised by the host when AutoCAD has nothing else to do.
        /// </summary>
        public static event EventHandler Idle;

        public static event BeginQuitEventHandler BeginQuit;

        public static object GetSystemVariable(string name) => SystemVariables.TryGetValue(name, out var value)
            ? value
            : throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Unknown system variable " + name);

        public static void SetSystemVariable(string name, object value)
        {
            if (!SystemVariables.ContainsKey(name)) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Unknown system variable " + name); }
            SystemVariables[name] = value;
        }

        internal static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);

        internal static void RaiseBeginQuit() => BeginQuit?.Invoke(null, new BeginQuitEventArgs());

        /// <summary>
        /// Where the host writes what AutoCAD shows: the command line and messages.
        /// </summary>
        internal static TextWriter Log { get; set; } = TextWriter.Null;

        /// <summary>
        /// Where the host reads the answers to prompts from (null when it has none: prompts are cancelled).
        /// </summary>
        internal static Func<string> ReadAnswer { get; set; }

        /// <summary>
        /// The commands that documents asked to run (SendStringToExecute), which the host runs in turn.
        /// </summary>
        internal static readonly Queue<string> PendingCommands = new Queue<string>();
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public delegate void BeginQuitEventHandler(object sender, BeginQuitEventArgs e);

    public class BeginQuitEventArgs : EventArgs
    {
        internal BeginQuitEventArgs()
        {
        }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public class DocumentCollectionEventArgs : EventArgs
    {
        internal DocumentCollectionEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    public delegate void DocumentDestroyedEventHandler(object sender, DocumentDestroyedEventArgs e);

    public class DocumentDestroyedEventArgs : EventArgs
    {
        internal DocumentDestroyedEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }

    /// <summary>
    /// The open documents; the active one is the one the user works in.
    /// </summary>
    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> _documents = new List<Document>();
        private Document _active;

        internal DocumentCollection()
        {
        }

        public int Count => _documents.Count;

        public Document MdiActiveDocument
        {
            get { return _active; }
            set { Activate(value); }
        }

        public Document CurrentDocument => _active;

        public bool DocumentActivationEnabled { get; set; } = true;

        public event DocumentCollectionEventHandler DocumentActivated;

        public event DocumentCollectionEventHandler DocumentCreated;

        public event DocumentDestroyedEventHandler DocumentDestroyed;

        public IEnumerator GetEnumerator() => _documents.ToList().GetEnumerator();

        /// <summary>
        /// Opens a drawing file as a document and makes it active (a drawing already open is made active).
        /// </summary>
        public Document Open(string fileName)
        {
            var open = _documents.FirstOrDefault(d => d.IsNamedDrawing && string.Equals(Path.GetFullPath(d.Name), Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase));
            if (open != null) { Activate(open); return open; }
            var database = new Database(false, true);
            database.ReadDwgFile(fileName, FileOpenMode.OpenForReadAndAllShare, true, null);
            return Added(new Document(database, fileName, true));
        }

        /// <summary>
        /// A new document from a template drawing (.dwt or a drawing; an empty drawing when none is given), named
        /// DrawingN.dwg.
        /// </summary>
        internal Document AddNew(string templateFileName)
        {
            bool fromTemplate = !string.IsNullOrEmpty(templateFileName);
            if (fromTemplate && !File.Exists(templateFileName))
            {
                throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, "The template does not exist: " + templateFileName);
            }
            var database = new Database(!fromTemplate, true);
            if (fromTemplate)
            {
                database.ReadDwgFile(templateFileName, FileOpenMode.OpenForReadAndAllShare, true, null);
                database.Filename = string.Empty;
            }
            string name = "Drawing" + (_documents.Count(d => !d.IsNamedDrawing) + 1) + ".dwg";
            return Added(new Document(database, name, false));
        }

        /// <summary>
        /// A new or opened document joins the collection; it becomes the active one when document activation is
        /// enabled (or when no document is active).
        /// </summary>
        private Document Added(Document document)
        {
            _documents.Add(document);
            DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(document));
            if (DocumentActivationEnabled || _active == null) { Activate(document); }
            return document;
        }

        internal void Activate(Document document)
        {
            _active = document;
            if (document != null) { DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(document)); }
        }

        internal void Close(Document document)
        {
            if (document == null) { throw new ArgumentNullException(nameof(document)); }
            if (!_documents.Remove(document)) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The document is not open: " + document.Name); }
            DocumentDestroyed?.Invoke(this, new DocumentDestroyedEventArgs(document.Name));
            if (_active == document) { Activate(_documents.LastOrDefault()); }
        }
    }

    /// <summary>
    /// An open drawing: its database and its editor.
    /// </summary>
    public class Document : IDisposable
    {
        private GraphicsSystem.Manager _graphicsManager;

        internal Document(Database database, string name, bool isNamed)
        {
            Database = database;
            Name = name;
            IsNamedDrawing = isNamed;
            Editor = new Editor(this);
        }

        public Database Database { get; }

        public Editor Editor { get; }

        public string Name { get; internal set; }

        public bool IsNamedDrawing { get; internal set; }

        public DatabaseServices.TransactionManager TransactionManager => Database.TransactionManager;

        /// <summary>
        /// The document's graphics system (a stand-in: its devices draw nothing).
        /// </summary>
        public GraphicsSystem.Manager GraphicsManager => _graphicsManager ?? (_graphicsManager = new GraphicsSystem.Manager());

        public DocumentLock LockDocument() => new DocumentLock();

        /// <summary>
        /// Queues a command line for the host to run once the current command has ended.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            Core.Application.PendingCommands.Enqueue(command);
        }

        public void Dispose()
        {
        }
    }

    public class DocumentLock : IDisposable
    {
        internal DocumentLock()
        {
        }

        public void Dispose()
        {
        }
    }
}
