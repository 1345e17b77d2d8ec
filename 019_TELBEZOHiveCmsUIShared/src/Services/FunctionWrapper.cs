using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.UI.Shared.Services
{
    /// <summary>
    /// Runs a call and turns a failure into the default result (traced), for callers that treat "nothing" as the error.
    /// </summary>
    public static class FunctionWrapper
    {
        public static T Handle<T>(Func<T> function)
        {
            try
            {
                return function();
            }
            catch (Exception exception)
            {
                Trace.TraceError(exception.ToString());
                return default(T);
            }
        }

        /// <summary>
        /// The same for a task: waits for it, so a call that returns a task gives its result.
        /// </summary>
        public static T Handle<T>(Func<Task<T>> function)
        {
            try
            {
                return Task.Run(function).GetAwaiter().GetResult();
            }
            catch (Exception exception)
            {
                Trace.TraceError(exception.ToString());
                return default(T);
            }
        }

        public static bool Handle(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception exception)
            {
                Trace.TraceError(exception.ToString());
                return false;
            }
        }
    }
}
