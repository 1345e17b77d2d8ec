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

        public DocumentSet Documents => new DocumentSet(_documents);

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
            var document = DocumentFile.Read(this, fileName);
            _documents.Add(document);
            DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(document));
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

        internal void Close(Document document)
        {
            DocumentClosing?.Invoke(this, new DocumentClosingEventArgs(document));
            _documents.Remove(document);
        }

        internal void Saved(Document document)
        {
            DocumentSaved?.Invoke(this, new DocumentSavedEventArgs(document));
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

        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened { add { _application.DocumentOpened += value; } remove { _application.DocumentOpened -= value; } }
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated { add { _application.DocumentCreated += value; } remove { _application.DocumentCreated -= value; } }
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing { add { _application.DocumentClosing += value; } remove { _application.DocumentClosing -= value; } }
        public event EventHandler<DocumentSavedEventArgs> DocumentSaved { add { _application.DocumentSaved += value; } remove { _application.DocumentSaved -= value; } }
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
