namespace System.Threading.Tasks
{
    public static class TaskCompletionSourceExtensions
    {
        /// <summary>
        /// Gives <paramref name="source"/> the outcome of <paramref name="task"/> (result, fault or
        /// cancellation) once it ends, unless the source has ended first.
        /// </summary>
        public static void TrySetOutcome<T>(this TaskCompletionSource<T> source, Task<T> task)
        {
            task.ContinueWith(
                t =>
                {
                    if (t.IsCanceled)
                        source.TrySetCanceled();
                    else if (t.IsFaulted)
                        source.TrySetException(t.Exception.InnerExceptions);
                    else
                        source.TrySetResult(t.Result);
                },
                TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Same for a task without result; a successful end sets the result to null.
        /// </summary>
        public static void TrySetOutcome(this TaskCompletionSource<object> source, Task task)
        {
            task.ContinueWith(
                t =>
                {
                    if (t.IsCanceled)
                        source.TrySetCanceled();
                    else if (t.IsFaulted)
                        source.TrySetException(t.Exception.InnerExceptions);
                    else
                        source.TrySetResult(null);
                },
                TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}
