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
        /// Runs every raised event once, in the order raised (the host calls this before raising Idling).
        /// </summary>
        internal static void RunRaised(UIApplication application)
        {
            ExternalEvent[] raised;
            lock (Raised)
            {
                raised = Raised.ToArray();
                Raised.Clear();
            }
            foreach (var externalEvent in raised)
            {
                externalEvent._handler.Execute(application);
            }
        }
    }

    public class UIApplication
    {
        internal UIApplication(Application application)
        {
            Application = application;
        }

        public Application Application { get; }

        public UIDocument ActiveUIDocument { get; internal set; }

        public event EventHandler<IdlingEventArgs> Idling;

        public event EventHandler<ApplicationClosingEventArgs> ApplicationClosing;

        public UIDocument OpenAndActivateDocument(string fileName)
        {
            return Activate(Application.OpenDocumentFile(fileName));
        }

        internal UIDocument Activate(Document document)
        {
            ActiveUIDocument = document == null ? null : new UIDocument(document, this);
            return ActiveUIDocument;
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
        private readonly UIApplication _application;

        internal UIControlledApplication(UIApplication application)
        {
            _application = application;
            ControlledApplication = new ControlledApplication(application.Application);
        }

        public ControlledApplication ControlledApplication { get; }

        public event EventHandler<IdlingEventArgs> Idling { add { _application.Idling += value; } remove { _application.Idling -= value; } }

        public event EventHandler<ApplicationClosingEventArgs> ApplicationClosing { add { _application.ApplicationClosing += value; } remove { _application.ApplicationClosing -= value; } }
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
}
