using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using Telvonex.Remoting;
using Telvonex.Remoting.Common;
using WindowsClientApi.Common.RemoteAsync;

namespace Telvonex.ClientCommunication.RemoteAsync
{
    /// <summary>
    /// Sends a call on the facade proxy <typeparamref name="TFacade"/> to a server's connection by
    /// <see cref="IRemotingClient.Call{T}"/>: the server named, the selected server (current), or each connected
    /// server (relevant). A call that starts a job ends when the server's <see cref="TaskResultEventArgs"/> for the
    /// job's task arrives with the server events.
    /// </summary>
    [SingleInstance]
    public class RemoteCaller<TFacade> : IRemoteCaller<TFacade>
    {
        private readonly TFacade facade;
        private readonly IRemotingClient remotingClient;
        private readonly IRemoteServerConnectionService remoteServerConnectionService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IEventMessenger eventMessenger;

        public RemoteCaller(TFacade facade, IRemotingClient remotingClient, IRemoteServerConnectionService remoteServerConnectionService, IServerSelectionService serverSelectionService, IEventMessenger eventMessenger)
        {
            this.facade = facade;
            this.remotingClient = remotingClient;
            this.remoteServerConnectionService = remoteServerConnectionService;
            this.serverSelectionService = serverSelectionService;
            this.eventMessenger = eventMessenger;
        }

        public IRemoteCall<TResult> CallAsync<TResult>(Func<TFacade, Task<TResult>> call, CancellationToken ct = default)
        {
            return new RemoteCall<TResult>(this, async uri => await remotingClient.Call(() => call(facade), uri, ct).ConfigureAwait(false));
        }

        public IRemoteCall CallAsync(Func<TFacade, Task> call, CancellationToken ct = default)
        {
            return new RemoteCall<object>(this, async uri =>
            {
                await remotingClient.Call(() => call(facade), uri, ct).ConfigureAwait(false);
                return null;
            });
        }

        public IRemoteCall<TResult> CallAsync<TResult>(Func<TFacade, CancellableTaskDto<TResult>> call, CancellationToken ct = default)
        {
            return CallAsync<TResult>((Func<TFacade, TaskDto<TResult>>)call, ct);
        }

        public IRemoteCall<TResult> CallAsync<TResult>(Func<TFacade, TaskDto<TResult>> call, CancellationToken ct = default)
        {
            return new RemoteCall<TResult>(this, async uri => (TResult)await RunJobAsync(uri, call, ct).ConfigureAwait(false));
        }

        public IRemoteCall CallAsync(Func<TFacade, TaskDto> call, CancellationToken ct = default)
        {
            return new RemoteCall<object>(this, uri => RunJobAsync(uri, call, ct));
        }

        /// <summary>
        /// Starts the job (the facade answers with its task at once) and waits for the task's result event; the
        /// events are taken from before the start, so a result that comes before the answer is not missed.
        /// </summary>
        private async Task<object> RunJobAsync(RemoteUri uri, Func<TFacade, TaskDto> call, CancellationToken ct)
        {
            var gate = new object();
            var arrived = new List<TaskResultEventArgs>();
            var done = new TaskCompletionSource<TaskResultEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
            Guid? taskId = null;

            Action<TaskResultEventArgs> onResult = e =>
            {
                lock (gate)
                {
                    if (taskId == null)
                        arrived.Add(e);
                    else if (e.TaskId == taskId)
                        done.TrySetResult(e);
                }
            };

            eventMessenger.Subscribe(onResult);
            try
            {
                var task = await LongRunningTask.Run(() => remotingClient.Call(() => call(facade), uri, ct), ct).ConfigureAwait(false);
                lock (gate)
                {
                    taskId = task.TaskId;
                    var result = arrived.FirstOrDefault(e => e.TaskId == task.TaskId);
                    if (result != null)
                        done.TrySetResult(result);
                    arrived.Clear();
                }

                using (ct.Register(() => done.TrySetCanceled(ct)))
                {
                    var taskResult = await done.Task.ConfigureAwait(false);
                    if (taskResult.IsCanceled)
                        throw new OperationCanceledException($"Task {taskResult.TaskId} was canceled on the server");
                    if (taskResult.ExceptionName != null)
                        throw new FaultException(taskResult.ExceptionName);
                    return taskResult.Result;
                }
            }
            finally
            {
                eventMessenger.Unsubscribe(onResult);
            }
        }

        private RemoteUri GetRemoteUri(ServerId serverId)
        {
            return remoteServerConnectionService.TryGetRemoteServerConnection(serverId)?.RemoteUri
                ?? throw new CommunicationException($"Server {serverId} is not connected");
        }

        private sealed class RemoteCall<TResult> : IRemoteCall<TResult>, IRemoteCall
        {
            private readonly RemoteCaller<TFacade> caller;
            private readonly Func<RemoteUri, Task<TResult>> send;

            public RemoteCall(RemoteCaller<TFacade> caller, Func<RemoteUri, Task<TResult>> send)
            {
                this.caller = caller;
                this.send = send;
            }

            public async Task<TResult> OnServer(ServerId serverId)
            {
                return await send(caller.GetRemoteUri(serverId)).ConfigureAwait(false);
            }

            public Task<TResult> OnCurrentServer()
            {
                return OnServer(caller.serverSelectionService.SelectedServerId);
            }

            public Task<TResult>[] OnRelevantServers()
            {
                return caller.remoteServerConnectionService.GetActiveServers().Select(OnServer).ToArray();
            }

            Task IRemoteCall.OnServer(ServerId serverId) => OnServer(serverId);

            Task IRemoteCall.OnCurrentServer() => OnCurrentServer();

            Task[] IRemoteCall.OnRelevantServers() => OnRelevantServers();
        }
    }
}
