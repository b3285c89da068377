using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;

namespace Telvonex.ClientCommunication
{
    /// <summary>
    /// A call to a server run on a worker: <see cref="AsyncTaskWorker"/> does the work, progress is posted
    /// through <see cref="ProgressChanged"/> and the outcome through <see cref="TaskCompleted"/>.
    /// </summary>
    public abstract class AsyncTask
    {
        private volatile bool isCancelPending;

        protected AsyncTask(IRemoteServer remoteServer)
        {
            RemoteServer = remoteServer;
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public event EventHandler<AsyncTaskCompletedEventArgs> TaskCompleted;

        public bool IsCancelPending => isCancelPending;

        /// <summary>
        /// The cancel the worker must obey: set once <see cref="Cancel"/> has been accepted.
        /// </summary>
        public bool IsCancelEnforced => isCancelPending;

        /// <summary>
        /// How long the task is expected to run, for progress display.
        /// </summary>
        public TimeSpan EstimatedDuration { get; protected set; }

        /// <summary>
        /// A task that can't be cancelled ignores <see cref="Cancel"/>.
        /// </summary>
        public bool IsCancelSupported { get; protected set; } = true;

        protected IRemoteServer RemoteServer { get; }

        /// <summary>
        /// True while the worker runs.
        /// </summary>
        public bool IsBusy { get; private set; }

        /// <summary>
        /// Runs the worker on the thread pool; an exception from it completes the task with that error.
        /// </summary>
        public Task RunAsync()
        {
            return Task.Run(() =>
            {
                AsyncTaskCompletedEventArgs result;
                IsBusy = true;
                try
                {
                    result = AsyncTaskWorker();
                }
                catch (Exception e)
                {
                    result = new AsyncTaskCompletedEventArgs(e, false, this);
                }

                IsBusy = false;

                OnTaskCompleted(result);
            });
        }

        /// <summary>
        /// Starts the worker on the thread pool and returns at once; the outcome comes through TaskCompleted.
        /// </summary>
        public void BeginTaskAsync()
        {
            RunAsync();
        }

        public void Cancel()
        {
            if (IsCancelSupported)
            {
                isCancelPending = true;
            }
        }

        protected abstract AsyncTaskCompletedEventArgs AsyncTaskWorker();

        protected void PostProgress(int percent)
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(percent, this));
        }

        protected virtual void OnTaskCompleted(AsyncTaskCompletedEventArgs e)
        {
            TaskCompleted?.Invoke(this, e);
        }
    }
}
