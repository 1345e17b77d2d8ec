// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
// The document events beyond open, create, close and save; the host raises those whose operation it has
// (changes at a commit, save as, initialization), and the others (printing, synchronizing) never occur here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum DocumentType
    {
        Project,
        Family,
        Template,
        IFC,
        Other
    }

    public class Level : Element
    {
        internal Level()
        {
        }

        public double Elevation => Get<double>(nameof(Elevation));
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel
    {
        Public,
        Vendor,
        Application
    }
}

namespace Autodesk.Revit.DB.ExternalService
{
    public enum ExternalServiceFrameworkVersion
    {
        Version1
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class DocumentEventArgs : EventArgs
    {
        internal DocumentEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    /// <summary>
    /// Revit's opening args are cancellable, but these have no Cancel method and carry only the
    /// path and document type.
    /// </summary>
    public class DocumentOpeningEventArgs : EventArgs
    {
        internal DocumentOpeningEventArgs(string pathName, DocumentType documentType)
        {
            PathName = pathName;
            DocumentType = documentType;
        }

        public string PathName { get; }

        public DocumentType DocumentType { get; }
    }

    public class DocumentChangedEventArgs : EventArgs
    {
        private readonly Document _document;
        private readonly ICollection<ElementId> _added;
        private readonly ICollection<ElementId> _deleted;
        private readonly ICollection<ElementId> _modified;

        internal DocumentChangedEventArgs(Document document, ICollection<ElementId> added, ICollection<ElementId> deleted, ICollection<ElementId> modified)
        {
            _document = document;
            _added = added;
            _deleted = deleted;
            _modified = modified;
        }

        public Document GetDocument() => _document;

        public ICollection<ElementId> GetAddedElementIds() => _added;

        public ICollection<ElementId> GetDeletedElementIds() => _deleted;

        public ICollection<ElementId> GetModifiedElementIds() => _modified;
    }

    /// <summary>
    /// These args carry only the document, whereas Revit's saving, saving-as and synchronizing
    /// pre-event args can be cancelled and the saving-as ones also give the target path; here there
    /// is neither a Cancel method nor a path.
    /// </summary>
    public class DocumentSavingEventArgs : DocumentEventArgs { internal DocumentSavingEventArgs(Document document) : base(document) { } }

    public class DocumentSavingAsEventArgs : DocumentEventArgs { internal DocumentSavingAsEventArgs(Document document) : base(document) { } }

    public class DocumentSavedAsEventArgs : DocumentEventArgs { internal DocumentSavedAsEventArgs(Document document) : base(document) { } }

    public class DocumentSynchronizingWithCentralEventArgs : DocumentEventArgs { internal DocumentSynchronizingWithCentralEventArgs(Document document) : base(document) { } }

    public class DocumentSynchronizedWithCentralEventArgs : DocumentEventArgs { internal DocumentSynchronizedWithCentralEventArgs(Document document) : base(document) { } }

    public class DocumentPrintingEventArgs : DocumentEventArgs
    {
        private readonly IList<ElementId> _views;

        internal DocumentPrintingEventArgs(Document document, IList<ElementId> views)
            : base(document)
        {
            _views = views;
        }

        public IList<ElementId> GetViewElementIds() => _views;
    }

    public class DocumentPrintedEventArgs : DocumentEventArgs
    {
        private readonly IList<ElementId> _failed;

        internal DocumentPrintedEventArgs(Document document, IList<ElementId> failed)
            : base(document)
        {
            _failed = failed;
        }

        public IList<ElementId> GetFailedViewElementIds() => _failed;
    }

    public class ApplicationInitializedEventArgs : EventArgs
    {
        internal ApplicationInitializedEventArgs()
        {
        }
    }
}
