using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Autodesk.Revit.UI;

namespace TELBEZO.Revit.Shared.Tasks
{
    /// <summary>
    /// Runs work on Revit's thread from any thread: Run queues the work and raises the context's external event; Revit
    /// runs the queue when it is idle, and the task completes with the work's result (or its exception).
    /// </summary>
    public static class RevitTask
    {
        private static readonly ConcurrentQueue<Action> Queue = new ConcurrentQueue<Action>();
        private static ExternalEvent s_event;

        /// <summary>
        /// Creates the external event that runs the queue: call it on Revit's thread, in OnStartup.
        /// </summary>
        public static void SetRevitContext(string name, UIApplication application)
        {
            s_event = ExternalEvent.Create(new QueueHandler(name));
        }

        public static Task<T> Run<T>(Func<T> work)
        {
            var completion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Queue.Enqueue(() =>
            {
                try
                {
                    completion.SetResult(work());
                }
                catch (Exception e)
                {
                    completion.SetException(e);
                }
            });
            s_event.Raise();
            return completion.Task;
        }

        public static Task Run(Action work) => Run(() =>
        {
            work();
            return true;
        });

        private sealed class QueueHandler : IExternalEventHandler
        {
            private readonly string _name;

            public QueueHandler(string name)
            {
                _name = name;
            }

            public void Execute(UIApplication app)
            {
                while (Queue.TryDequeue(out Action work))
                {
                    work();
                }
            }

            public string GetName() => _name;
        }
    }

    /// <summary>
    /// RevitTask for work of one result type.
    /// </summary>
    public static class RevitTask<T>
    {
        public static Task<T> Run(Func<T> work) => RevitTask.Run(work);
    }
}
