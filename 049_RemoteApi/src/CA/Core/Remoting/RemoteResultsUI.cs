namespace CA.Core.Remoting
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// Results from the server handed to the thread that made this object (the UI thread when made there), in the
    /// order they arrive; made on a thread without a synchronization context, it hands them on at once.
    /// </summary>
    public class RemoteResultsUI<T> : IRemoteResults<T>, Telvonex.Core.IResults<T>
    {
        private readonly Action<T> onResult;
        private readonly SynchronizationContext context = SynchronizationContext.Current;

        public RemoteResultsUI(Action<T> onResult)
        {
            this.onResult = onResult ?? throw new ArgumentNullException(nameof(onResult));
        }

        public void Post(T result)
        {
            if (context == null)
            {
                onResult(result);
                return;
            }

            context.Post(_ => onResult(result), null);
        }

        public Task WhenPostedAsync(CancellationToken ct = default)
        {
            return ct.IsCancellationRequested ? Task.FromCanceled(ct) : Task.CompletedTask;
        }
    }
}
