using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace Telvonex.Core.Threading.CrashOnFaulted
{
    /// <summary>
    /// Fire-and-forget tasks must not fail unseen: when such a task faults, the fault is logged and handed to the
    /// TaskFaulted handlers; with no handler it is rethrown on a pool thread, where it ends the process as an
    /// unhandled exception. Cancellation is not a fault.
    /// </summary>
    public static class CrashOnFaultedTaskExtensions
    {
        public static event EventHandler<TaskFaultedEventArgs> TaskFaulted;

        public static Task CrashOnFaulted(this Task task)
        {
            return CrashOnFaulted(task, string.Empty, string.Empty);
        }

        public static Task CrashOnFaulted(this Task task, string message, string context = "")
        {
            task?.ContinueWith(t => Crash(t, message, context), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
            return task;
        }

        public static Task<T> CrashOnFaulted<T>(this Task<T> task)
        {
            return CrashOnFaulted(task, string.Empty, string.Empty);
        }

        public static Task<T> CrashOnFaulted<T>(this Task<T> task, string message, string context = "")
        {
            ((Task)task).CrashOnFaulted(message, context);
            return task;
        }

        private static void Crash(Task task, string message, string context)
        {
            var aggregate = task.Exception;
            var exception = aggregate.InnerExceptions.Count == 1 ? aggregate.InnerException : aggregate;
            Log.Fatal("Fire-and-forget task faulted {0} {1}: {2}", context, message, exception);

            var handlers = TaskFaulted;
            if (handlers != null)
            {
                handlers(null, new TaskFaultedEventArgs(task, message));
                return;
            }

            ThreadPool.QueueUserWorkItem(_ => throw new AggregateException(message, exception));
        }
    }
}
