namespace CA.Core.Remoting
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// Result receiver that hands every posted item to an action, on the posting thread.
    /// (Built in WindowsClientApi: it implements the contracts' IRemoteResults, which CA.Core cannot see.)
    /// </summary>
    public class RemoteResults<T> : IRemoteResults<T>, Telvonex.Core.IResults<T>
    {
        private readonly Action<T> onResult;

        public RemoteResults(Action<T> onResult)
        {
            this.onResult = onResult ?? throw new ArgumentNullException(nameof(onResult));
        }

        /// <summary>
        /// Hands every posted item to an asynchronous handler, started on the posting thread.
        /// </summary>
        public RemoteResults(Func<T, Task> onResultAsync)
        {
            if (onResultAsync == null)
            {
                throw new ArgumentNullException(nameof(onResultAsync));
            }

            onResult = result => onResultAsync(result);
        }

        public void Post(T result)
        {
            onResult(result);
        }

        /// <summary>
        /// Items are handled as they are posted, so every posted item is handled already.
        /// </summary>
        public Task WhenPostedAsync(CancellationToken ct = default)
        {
            return ct.IsCancellationRequested ? Task.FromCanceled(ct) : Task.CompletedTask;
        }
    }
}
