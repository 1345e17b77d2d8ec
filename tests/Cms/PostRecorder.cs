using System;
using System.Threading;
using System.Threading.Tasks;

namespace Program.Tests.Cms
{
    /// <summary>
    /// A UI-like context: posted work runs on the pool with this context current; what it throws is kept.
    /// </summary>
    internal sealed class PostRecorder : SynchronizationContext
    {
        private readonly TaskCompletionSource<Exception> _error = new TaskCompletionSource<Exception>();

        public Task Run(Func<Task> start)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try { return start(); }
            finally { SetSynchronizationContext(previous); }
        }

        public override void Post(SendOrPostCallback d, object state) => ThreadPool.QueueUserWorkItem(_ =>
        {
            SetSynchronizationContext(this);
            try { d(state); }
            catch (Exception e) { _error.TrySetResult(e); }
        });

        public async Task<Exception> FirstError(TimeSpan wait)
            => await Task.WhenAny(_error.Task, Task.Delay(wait)) == _error.Task ? _error.Task.Result : null;
    }
}
