/*
 * Queues work so that it runs inside AutoCAD's Idle event, and gives the caller a Task that
 * finishes with the work's result or exception. Both Run overloads add to one shared static queue.
 * The generic overload hands off to AcadTask<TResult>, which uses the same queue. SetAcadContext
 * checks a key and then attaches the drain handler to Application.Idle, and DropAcadContext
 * detaches it. While no handler is attached, queued work waits and its Task stays incomplete. Each
 * Idle event empties the queue in FIFO order and calls DoTask on each entry, which runs the
 * delegate and settles that entry's completion source.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace TELBEZO.Hive.Cms.Acad.AcadCommonUtils
{
	/// <summary>
	/// Use this class to invoke AutoCAD methods in a thread-safe manner. AutoCAD runs on a single main thread and is not thread-safe
	/// </summary>
	public class AcadTask
	{
		private readonly TaskCompletionSource<object> TaskCompletionSource;
		private readonly Action Task;
		static Autodesk.AutoCAD.ApplicationServices.Core.Application acApp { get; set; }
		/// <summary>
		/// Shared by both classes so a single Idle handler runs plain and result-returning work;
		/// ConcurrentQueue lets any thread enqueue while the Idle handler dequeues.
		/// </summary>
		protected static readonly ConcurrentQueue<AcadTask> _Tasks = new ConcurrentQueue<AcadTask>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Task Run(Action task)
		{
			var queued = new AcadTask(task);
			_Tasks.Enqueue(queued);
			return queued.TaskCompletionSource.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Task<TResult> Run<TResult>(Func<TResult> task)
		{
			return AcadTask<TResult>.Run(task);
		}

		/// <summary>
		/// Lets AcadTask&lt;TResult&gt; derive without creating this class's completion source;
		/// subclass instances keep these base fields null, which is why the subclass overrides
		/// DoTask.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected AcadTask()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private AcadTask(Action task)
		{
			TaskCompletionSource = new TaskCompletionSource<object>();
			Task = task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void DoTask()
		{
			// An already completed task is skipped, because calling SetResult or SetException a
			// second time would throw.
			if (this.TaskCompletionSource.Task.IsCompleted)
			{
				return;
			}
			try
			{
				this.Task();
				TaskCompletionSource.SetResult(null);
			}
			catch (Exception ex)
			{
				// The exception is stored on the returned Task instead of being rethrown, so one
				// failing delegate does not stop Application_Idle from draining the rest.
				TaskCompletionSource.SetException(ex);
			}
		}

		/// <summary>
		/// Enables the AutoCAD thread-safe task runner on the idle thread.
		/// You must call DropAcadContext once you are done doing AutoCAD work.
		/// </summary>
		/// <param name="authorizationKey">This value must be AuthKeys.AuthKey_SetAcadContext</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAcadContext(string authorizationKey)
		{
			// A null, blank or mismatched key throws before the Idle event is touched.
			if (string.IsNullOrWhiteSpace(authorizationKey) || authorizationKey != AuthKeys.AuthKey_SetAcadContext())
			{
				throw new Exception("Do not call AcadTask.SetAcadContext please.");
			}
			// Each call adds one more subscription, so calling this twice without a drop makes
			// every queued item pass through the drain loop from both handlers.
			Application.Idle += Application_Idle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DropAcadContext(string authorizationKey)
		{
			if (string.IsNullOrWhiteSpace(authorizationKey) || authorizationKey != AuthKeys.AuthKey_SetAcadContext())
			{
				throw new Exception("Do not call AcadTask.SetAcadContext please.");
			}
			Application.Idle -= Application_Idle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static void Application_Idle(object s, EventArgs ea)
		{
			AcadTask task;
			// Runs until the queue is empty, including items enqueued by delegates during the
			// drain.
			while (_Tasks.TryDequeue(out task))
			{
				task.DoTask();
			}
		}
	}

	public class AcadTask<TResult> : AcadTask
	{
		/// <summary>
		/// These hide the base fields of the same name, and the overridden DoTask uses only these.
		/// </summary>
		private TaskCompletionSource<TResult> TaskCompletionSource;
		private Func<TResult> Task;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Task<TResult> Run(Func<TResult> task)
		{
			var queued = new AcadTask<TResult>(task);
			_Tasks.Enqueue(queued);
			return queued.TaskCompletionSource.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Obsolete("Async methods are not supported in AutoCAD", true)]
		public static Task<TResult> Run(Func<Task<TResult>> task)
		{
			// Obsolete with error set to true makes any call a compile error, so async delegates
			// cannot be queued.
			return default(Task<TResult>);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private AcadTask(Func<TResult> task)
		{
			TaskCompletionSource = new TaskCompletionSource<TResult>();
			Task = task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void DoTask()
		{
			if (TaskCompletionSource.Task.IsCompleted)
			{
				return;
			}
			try
			{
				var result = Task();
				TaskCompletionSource.SetResult(result);
			}
			catch (Exception ex)
			{
				TaskCompletionSource.SetException(ex);
			}
		}
	}
}
