// Stand-in for the Revit UI API (RevitAPIUI.dll), written for this project: not Autodesk's code.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RevitHost")]

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);

        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);

        string GetName();
    }

    public enum ExternalEventRequest
    {
        Accepted,
        Pending,
        Denied,
        TimedOut
    }

    /// <summary>
    /// A request that the host runs on its next idle moment, on its own thread, through the handler's Execute.
    /// </summary>
    public class ExternalEvent : IDisposable
    {
        private static readonly List<ExternalEvent> Raised = new List<ExternalEvent>();
        private readonly IExternalEventHandler _handler;
        private bool _disposed;

        private ExternalEvent(IExternalEventHandler handler)
        {
            _handler = handler;
        }

        public static ExternalEvent Create(IExternalEventHandler handler)
        {
            if (handler == null) { throw new ArgumentNullException(nameof(handler)); }
            return new ExternalEvent(handler);
        }

        public bool IsPending
        {
            get { lock (Raised) { return Raised.Contains(this); } }
        }

        public ExternalEventRequest Raise()
        {
            lock (Raised)
            {
                if (_disposed) { return ExternalEventRequest.Denied; }
                if (Raised.Contains(this)) { return ExternalEventRequest.Pending; }
                Raised.Add(this);
                return ExternalEventRequest.Accepted;
            }
        }

        public void Dispose()
        {
            lock (Raised)
            {
                _disposed = true;
                Raised.Remove(this);
            }
        }

        /// <summary>
        /// Runs every raised event once, in the order raised (the host calls this before raising Idling); a handler
        /// that throws is reported and the others go on.
        /// </summary>
        internal static void RunRaised(UIApplication application, Action<string> report)
        {
            ExternalEvent[] raised;
            lock (Raised)
            {
                raised = Raised.ToArray();
                Raised.Clear();
            }
            foreach (var externalEvent in raised)
            {
                try
                {
                    externalEvent._handler.Execute(application);
                }
                catch (Exception e)
                {
                    report("external event " + externalEvent._handler.GetName() + " failed: " + e.Message);
                }
            }
        }
    }

    public class UIApplication
    {
        internal readonly Dictionary<Document, List<ElementId>> OpenViews = new Dictionary<Document, List<ElementId>>();
        // The documents that were active in the UI, the last active last.
        internal readonly List<Document> ActivatedDocuments = new List<Document>();
        internal readonly List<ElementType> PlacementRequests = new List<ElementType>();
        internal readonly List<RevitCommandId> PostedCommands = new List<RevitCommandId>();
        internal readonly List<IExternalApplication> LoadedApplications = new List<IExternalApplication>();

        private string _opening;

        internal UIApplication(Application application)
        {
            Application = application;
            Application.Closed += (sender, e) => { OpenViews.Remove(e.Document); ActivatedDocuments.Remove(e.Document); };
            // A document that Revit opens for the user is the active one by the time DocumentOpened is raised.
            Application.DocumentOpened += (sender, e) => { if (e.Document.PathName == _opening) { Activate(e.Document); } };
        }

        public Application Application { get; }

        public UIDocument ActiveUIDocument { get; internal set; }

        public event EventHandler<IdlingEventArgs> Idling;

        public event EventHandler<ApplicationClosingEventArgs> ApplicationClosing;

        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;

        public event EventHandler<ViewActivatingEventArgs> ViewActivating;

        public event EventHandler<ViewActivatedEventArgs> ViewActivated;

        /// <summary>
        /// Asks Revit to run one of its commands after the add-in returns; the stand-in host reports the request.
        /// </summary>
        public void PostCommand(RevitCommandId commandId)
        {
            // Every request is kept here, with no check; Revit allows one posted command at a time
            // and throws when a second is posted before the first has run.
            PostedCommands.Add(commandId);
        }

        internal void ChangeView(Document document, View from, View to, Action change)
        {
            ViewActivating?.Invoke(this, new ViewActivatingEventArgs(document, from, to));
            change();
            ViewActivated?.Invoke(this, new ViewActivatedEventArgs(document, from, to));
        }

        public UIDocument OpenAndActivateDocument(string fileName)
        {
            _opening = fileName;
            try
            {
                return Activate(Application.OpenDocumentFile(fileName));
            }
            finally
            {
                _opening = null;
            }
        }

        /// <summary>
        /// detachAndPrompt is ignored in this stub; in Revit, true detaches a workshared model and
        /// prompts the user. This overload also leaves _opening null, so the DocumentOpened handler
        /// does not activate the document.
        /// </summary>
        public UIDocument OpenAndActivateDocument(ModelPath modelPath, OpenOptions openOptions, bool detachAndPrompt)
        {
            return Activate(Application.OpenDocumentFile(modelPath, openOptions));
        }

        /// <summary>
        /// Makes the document the active one; its first view that is not a template opens when it has none open.
        /// </summary>
        internal UIDocument Activate(Document document)
        {
            if (document != null && !OpenViews.ContainsKey(document))
            {
                OpenViews[document] = new FilteredElementCollector(document).OfClass(typeof(View)).Cast<View>().Where(v => !v.IsTemplate).Take(1).Select(v => v.Id).ToList();
            }
            ActivatedDocuments.Remove(document);
            if (document != null) { ActivatedDocuments.Add(document); }
            ActiveUIDocument = document == null ? null : new UIDocument(document, this);
            return ActiveUIDocument;
        }

        /// <summary>
        /// DialogBoxShowing is raised before a dialog shows; the result a handler sets is the dialog's answer.
        /// </summary>
        internal int? RaiseDialogBoxShowing()
        {
            var e = new DialogBoxShowingEventArgs();
            DialogBoxShowing?.Invoke(this, e);
            return e.Cancelled ? (int)TaskDialogResult.Cancel : e.Result;
        }

        internal void RaiseIdling()
        {
            Idling?.Invoke(this, new IdlingEventArgs());
        }

        internal void RaiseApplicationClosing()
        {
            ApplicationClosing?.Invoke(this, new ApplicationClosingEventArgs());
        }
    }

    /// <summary>
    /// The application as an add-in sees it in OnStartup and OnShutdown.
    /// </summary>
    public class UIControlledApplication
    {
        // The names of these fields are read by add-ins that reach the UIApplication through reflection.
        private readonly UIApplication m_uiapp;
        private readonly UIApplication m_uiapplication;

        internal UIControlledApplication(UIApplication application)
        {
            m_uiapp = application;
            m_uiapplication = application;
            ControlledApplication = new ControlledApplication(application.Application);
        }

        public ControlledApplication ControlledApplication { get; }

        public IList<IExternalApplication> LoadedApplications => m_uiapp.LoadedApplications.ToList();

        public event EventHandler<ViewActivatingEventArgs> ViewActivating { add { m_uiapp.ViewActivating += value; } remove { m_uiapp.ViewActivating -= value; } }

        public event EventHandler<ViewActivatedEventArgs> ViewActivated { add { m_uiapp.ViewActivated += value; } remove { m_uiapp.ViewActivated -= value; } }

        public event EventHandler<IdlingEventArgs> Idling { add { m_uiapp.Idling += value; } remove { m_uiapp.Idling -= value; } }

        public event EventHandler<ApplicationClosingEventArgs> ApplicationClosing { add { m_uiapp.ApplicationClosing += value; } remove { m_uiapp.ApplicationClosing -= value; } }

        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing { add { m_uiapp.DialogBoxShowing += value; } remove { m_uiapp.DialogBoxShowing -= value; } }
    }

    public class UIDocument
    {
        internal UIDocument(Document document, UIApplication application)
        {
            Document = document;
            Application = application;
        }

        public Document Document { get; }

        public UIApplication Application { get; }

        private List<ElementId> Views => Application.OpenViews[Document];

        /// <summary>
        /// The view opened last.
        /// </summary>
        public View ActiveView
        {
            get { return Views.Count == 0 ? null : Document.GetElement(Views[Views.Count - 1]) as View; }
            set { RequestViewChange(value); }
        }

        public IList<UIView> GetOpenUIViews() => Views.Select(id => new UIView(this, id)).ToList();

        /// <summary>
        /// The change happens at once here, with ViewActivating and ViewActivated raised inside
        /// this call; in Revit the view is only activated after control returns from the current
        /// API call.
        /// </summary>
        public void RequestViewChange(View view)
        {
            Application.ChangeView(Document, ActiveView, view, () =>
            {
                Views.Remove(view.Id);
                Views.Add(view.Id);
                Document.ActiveViewId = view.Id;
            });
        }

        /// <summary>
        /// Empty in this stub; in Revit it redraws the active view.
        /// </summary>
        public void RefreshActiveView()
        {
        }

        /// <summary>
        /// Asks the user to place an instance of the type; the stand-in host reports the request.
        /// </summary>
        public void PostRequestForElementTypePlacement(ElementType elementType)
        {
            Application.PlacementRequests.Add(elementType);
        }
    }

    public class UIView
    {
        private readonly UIDocument _document;

        internal UIView(UIDocument document, ElementId viewId)
        {
            _document = document;
            ViewId = viewId;
        }

        public ElementId ViewId { get; }

        public void Close()
        {
            _document.Application.OpenViews[_document.Document].Remove(ViewId);
        }
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public enum PostableCommand
    {
        Phases = 33000,
        DesignOptions,
        Worksets,
        Materials
    }

    public class RevitCommandId
    {
        private RevitCommandId(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public static RevitCommandId LookupPostableCommandId(PostableCommand postableCommand) => new RevitCommandId((int)postableCommand);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    [Flags]
    public enum TaskDialogCommonButtons
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Retry = 16,
        Close = 32
    }

    public enum TaskDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Retry = 4,
        Yes = 6,
        No = 7,
        Close = 8
    }

    /// <summary>
    /// A message with buttons; the answer comes from a DialogBoxShowing handler that overrides it, else from the
    /// host (RevitHost reads it from its input), else Cancel.
    /// </summary>
    public static class TaskDialog
    {
        internal static UIApplication Application;
        internal static Func<string, TaskDialogResult> Answer;

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons)
        {
            var overridden = Application?.RaiseDialogBoxShowing();
            if (overridden != null) { return (TaskDialogResult)overridden.Value; }
            return Answer?.Invoke(title + ": " + mainInstruction + " [" + buttons + "]") ?? TaskDialogResult.Cancel;
        }

        public static TaskDialogResult Show(string title, string mainInstruction) => Show(title, mainInstruction, TaskDialogCommonButtons.Close);
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs
    {
    }

    public class ApplicationClosingEventArgs : EventArgs
    {
    }

    public class ViewActivatingEventArgs : EventArgs
    {
        internal ViewActivatingEventArgs(Document document, View currentActiveView, View newActiveView)
        {
            Document = document;
            CurrentActiveView = currentActiveView;
            NewActiveView = newActiveView;
        }

        public Document Document { get; }

        public View CurrentActiveView { get; }

        public View NewActiveView { get; }
    }

    public class ViewActivatedEventArgs : EventArgs
    {
        internal ViewActivatedEventArgs(Document document, View previousActiveView, View currentActiveView)
        {
            Document = document;
            PreviousActiveView = previousActiveView;
            CurrentActiveView = currentActiveView;
        }

        public Document Document { get; }

        public View PreviousActiveView { get; }

        public View CurrentActiveView { get; }
    }

    public class DialogBoxShowingEventArgs : EventArgs
    {
        internal int? Result { get; private set; }

        internal bool Cancelled { get; private set; }

        public bool OverrideResult(int resultCode)
        {
            Result = resultCode;
            return true;
        }

        public void Cancel()
        {
            Cancelled = true;
        }
    }
}
