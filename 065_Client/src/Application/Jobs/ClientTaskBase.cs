using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.Jobs;

namespace Client.Application.Jobs
{
    /// <summary>
    /// Tracks the state of a client-side task which may execute tasks across all authenticated sites and allows load balancing the operation.
    /// </summary>
    public abstract partial class ClientTaskBase<TParameter, TReturn> : IClientTask, IDisposable
                                                           where TParameter : JobParameterDto
                                                           where TReturn : ClientTaskResultDto
    {
        private const double MinimumProgressChange = 0.05;  // Track progress in 5% increments

        /// <summary>
        /// Guards serverIds, a plain list. infos is a concurrent dictionary and is also read
        /// without this lock.
        /// </summary>
        private readonly object                                                      syncLock = new object();
        private readonly ConcurrentDictionary<ServerId, ServerClientTaskInfo> infos    = new ConcurrentDictionary<ServerId, ServerClientTaskInfo>();
        private readonly IList<ServerId>                                          serverIds;
        private          bool                                                     disposed;

        /// <summary>
        /// Performs the actual task which on derived client tasks can be customized to use the injected parameters, report progress, etc.
        /// </summary>
        /// <param name="results">The parameter results i.e. the information the client task needs to operate - e.g. connection info, etc.</param>
        /// <param name="tokens">Disposable cancellation tokens, performing long running and multiple tasks over the WCF service should honor the provided cancellation tokens.</param>
        /// <returns>Task related information in the form of an asynchronous operation.</returns>
        protected abstract Task<TReturn> PerformTaskAsync(IDictionary<ServerId, TParameter> results, IDictionary<ServerId, CancellationToken> tokens);

        /// <summary>
        /// Creates a new instance of a client task.
        /// </summary>
        /// <param name="taskId">The unique identifier of this task.</param>
        /// <param name="serverIds">The server identities in the federated architecture for which this task should be performed.</param>
        protected ClientTaskBase(Guid taskId, params ServerId[] serverIds)
        {
            TaskId = taskId;
            // Copied, so RemoveServer can shrink the list without touching the caller's array.
            // Passing no ids gives an empty list.
            this.serverIds = serverIds.ToList();
        }

        /// <inheritdoc />
        public event EventHandler<ClientTaskEventArgs<ClientTaskResultDto>> ResultChanged;

        /// <inheritdoc />
        public event EventHandler<ClientTaskEventArgs<string>> MessageChanged;

        /// <inheritdoc />
        public event EventHandler<ClientTaskEventArgs<double>> ProgressChanged;

        /// <inheritdoc />
        public event EventHandler<ClientTaskEventArgs<Exception>> ExceptionChanged;

        /// <inheritdoc />
        public Guid TaskId { get; }

        /// <inheritdoc />
        public IReadOnlyList<ServerId> ServerIds
        {
            get
            {
                lock (syncLock)
                {
                    // Returns a copy so callers can enumerate while RemoveServer changes the list.
                    return serverIds.ToList();
                }
            }
        }

        /// <inheritdoc />
        public bool HasBeenStarted { get; set; }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        public void Cancel()
        {
            // Only servers with an entry in infos are cancelled. Enumerating a
            // ConcurrentDictionary does not throw if entries change meanwhile.
            foreach (var info in infos.Values)
            {
                info.Cancel();
            }
        }

        /// <inheritdoc />
        public bool TryCancel(ServerId serverId)
        {
            // False when the server has no entry in infos, including after RemoveServer or
            // Dispose.
            if (!infos.TryGetValue(serverId, out var info))
            {
                return false;
            }

            info.Cancel();

            return true;
        }

        /// <inheritdoc />
        public void RemoveServer(ServerId serverId)
        {
            // Both removals happen under the lock, so HasAllServerResults never sees the id in one
            // collection and not in the other.
            lock (syncLock)
            {
                serverIds.Remove(serverId);
                infos.TryRemove(serverId, out _);
            }
        }

        /// <inheritdoc />
        public bool HasAllServerResults()
        {
            lock (syncLock)
            {
                // Any is needed because All is true on an empty list; without it a task with no
                // servers left would report all results present.
                return serverIds.Any() && serverIds.All(id => infos.ContainsKey(id));
            }
        }

        /// <inheritdoc />
        public async Task<ClientTaskResultDto> ExecuteAsync()
        {
            // Parameters and tokens are both keyed by the servers in infos at this moment; a
            // server without an entry gets neither.
            var results = infos.ToDictionary(i => i.Key, r => r.Value.Parameter);
            var tokens = infos.ToDictionary(i => i.Key, i => i.Value.Ct);
            return await PerformTaskAsync(results, tokens);
        }

        /// <summary>
        /// Helper method to report progress but here normalized from 0-100 to 0-1
        /// </summary>
        /// <param name="progress">From 0-100</param>
        /// <param name="filter">If provided reports the progress to the specified server otherwise it will be "broadcasted" to all servers.</param>
        protected void ReportProgress(int progress, params ServerId[] filter)
        {
            // Example: 50 becomes 0.5; the d suffix keeps the division from truncating to 0.
            ReportProgress(progress / 100d, filter);
        }

        /// <summary>
        /// Disposes the instance with optional disposal of managed resources.
        /// </summary>
        /// <param name="disposing">True of managed resources should be disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // Each info owns a CancellationTokenSource. Clearing afterwards makes Cancel and
                // TryCancel find nothing instead of reaching disposed sources.
                foreach (var info in infos)
                {
                    info.Value.Dispose();
                }

                infos.Clear();
            }

            disposed = true;
        }

        /// <summary>
        /// Per-server state: the parameter and the token source that cancels only that server.
        /// </summary>
        private sealed class ServerClientTaskInfo : IDisposable
        {
            private readonly CancellationTokenSource cts = new CancellationTokenSource();

            /// <summary>
            /// Parameter defaults to null, so PerformTaskAsync can receive null values.
            /// </summary>
            public ServerClientTaskInfo(TParameter parameter = null)
            {
                Parameter = parameter;
            }

            public double LastSentProgress { get; set; }

            public TParameter Parameter { get; }

            public CancellationToken Ct => cts.Token;

            public void Cancel()
            {
                cts.Cancel();
            }

            public void Dispose()
            {
                cts?.Dispose();
            }
        }
    }
}
