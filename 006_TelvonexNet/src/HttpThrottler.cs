/*
 * Runs HTTP work through a TaskThrottler capped at 50 concurrent tasks, passing along a
 * TaskPriority, and tracks how many tasks are waiting and running. Each ThrottleAsync call raises
 * the queued count, then hands the throttler a wrapper that moves the task from queued to running
 * when it starts and lowers the running count in a finally block. A background loop started in the
 * constructor logs the counts every six seconds while any task runs, and Dispose cancels that loop
 * and waits for it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Net
{
	[SingleInstance]
	public class HttpThrottler : IHttpThrottler, IDisposable
	{
		private const int HttpMaxConcurrency = 50;
		private static readonly TimeSpan LogInterval = TimeSpan.FromSeconds(6);

		private readonly TaskThrottler taskThrottler;
		private readonly Task monitorNumberOfRequestsTask;
		private readonly CancellationTokenSource cancellationTokenSource;

		/// <summary>
		/// These counters are shared by caller threads, throttled tasks and the monitor loop;
		/// writes go through Interlocked, while some reads in the log calls are plain snapshots.
		/// </summary>
		private int queuedTasks;
		private int runningTasks;
		private bool isDisposed;

		public HttpThrottler()
		{
			taskThrottler = new TaskThrottler(HttpMaxConcurrency);
			cancellationTokenSource = new CancellationTokenSource();

			monitorNumberOfRequestsTask = Task.Run(() => MonitorNumberOfRequestsAsync(cancellationTokenSource.Token));
			monitorNumberOfRequestsTask.CrashOnFaulted();
		}

		public Task<TResult> ThrottleAsync<TResult>(Func<Task<TResult>> taskFunction, TaskPriority priority = TaskPriority.Normal)
		{
			ThrowIfDisposed();

			return Log.Context(() =>
			{
				// The task is counted before the throttler is asked to run it, so a task waiting
				// for a free slot shows as queued.
				LogQueuedTask(taskFunction);

				return taskThrottler.Run(() => ExecuteTask(taskFunction), priority);

				async Task<TResult> ExecuteTask(Func<Task<TResult>> task)
				{
					try
					{
						LogStartedTask();
						return await task();
					}
					finally
					{
						// This sits in finally so that a task that faults or is cancelled still
						// releases its running count.
						LogFinishedTask();
					}
				}
			});
		}

		public Task ThrottleAsync(Func<Task> taskFunction, TaskPriority priority = TaskPriority.Normal)
		{
			ThrowIfDisposed();

			return Log.Context(() =>
			{
				LogQueuedTask(taskFunction);

				return taskThrottler.Run(() => ExecuteTask(taskFunction), priority);

				async Task ExecuteTask(Func<Task> task)
				{
					try
					{
						LogStartedTask();
						await task();
					}
					finally
					{
						LogFinishedTask();
					}
				}
			});
		}

		public void Dispose()
		{
			this.Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (disposing)
				{
					DisposeManagedResources();
				}

				isDisposed = true;
			}
		}

		private void DisposeManagedResources()
		{
			cancellationTokenSource.Cancel();
			// Waiting after Cancel makes sure the loop has stopped using the token before its
			// source is disposed; the loop catches the cancellation, so Wait returns normally.
			monitorNumberOfRequestsTask.Wait();
			cancellationTokenSource.Dispose();
		}

		private void ThrowIfDisposed()
		{
			if (isDisposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		private void LogQueuedTask(Func<Task> taskFunction)
		{
			Log.Trace("Queue task - Target: {0}, Method: {1}", taskFunction.Target, taskFunction.Method);
			Log.Trace("Queued tasks: {0}, Running tasks {1}", Interlocked.Increment(ref queuedTasks), runningTasks);
		}

		private void LogStartedTask()
		{
			Log.Trace("Start task - Queued tasks: {0}, Running tasks {1}", Interlocked.Decrement(ref queuedTasks), Interlocked.Increment(ref runningTasks));
		}

		private void LogFinishedTask()
		{
			Log.Trace("Task finished - Queued tasks: {0}, Running tasks {1}", queuedTasks, Interlocked.Decrement(ref runningTasks));
		}

		private async Task MonitorNumberOfRequestsAsync(CancellationToken ct)
		{
			try
			{
				while (true)
				{
					// The counter is read once so the check and the logged value agree.
					var currentRequestCount = runningTasks;
					if (currentRequestCount > 0)
					{
						Log.Info("Number of ongoing HTTP requests: {0}, Queued: {1}", currentRequestCount, queuedTasks);
					}

					await Task.Delay(LogInterval, ct);
				}
			}
			catch (OperationCanceledException)
			{
				Log.Debug("Monitor loop interrupted");
			}
		}
	}
}
