namespace System.Threading.Tasks
{
    /// <summary>
    /// Lets a caller stop waiting for a task it cannot cancel: the returned task is cancelled when
    /// the token fires, while the original task runs on unobserved.
    /// </summary>
    public static class CancellationTaskExtensions
    {
        public static async Task<TResult> WithCancellation<TResult>(this Task<TResult> task, CancellationToken ct)
        {
            await ((Task)task).WithCancellation(ct).ConfigureAwait(false);
            return await task.ConfigureAwait(false);
        }

        public static async Task WithCancellation(this Task task, CancellationToken ct)
        {
            if (!ct.CanBeCanceled)
            {
                await task.ConfigureAwait(false);
                return;
            }

            var cancelled = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            using (ct.Register(() => cancelled.TrySetResult(true)))
            {
                if (await Task.WhenAny(task, cancelled.Task).ConfigureAwait(false) != task)
                {
                    task.ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
                    throw new OperationCanceledException(ct);
                }
            }

            await task.ConfigureAwait(false);
        }
    }
}
