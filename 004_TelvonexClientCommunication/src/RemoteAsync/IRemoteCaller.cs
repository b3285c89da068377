using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.ClientCommunication.RemoteAsync
{
    /// <summary>
    /// Calls the facade <typeparamref name="TFacade"/> of one or more servers: CallAsync names the call,
    /// the returned <see cref="IRemoteCall{TResult}"/> picks the servers it goes to.
    /// </summary>
    public interface IRemoteCaller<out TFacade>
    {
        IRemoteCall<TResult> CallAsync<TResult>(Func<TFacade, Task<TResult>> call, CancellationToken ct = default);

        IRemoteCall CallAsync(Func<TFacade, Task> call, CancellationToken ct = default);

        /// <summary>
        /// Calls that start a job on the server and answer with its task: the remote call ends with the job (the
        /// token cancels a cancellable job).
        /// </summary>
        IRemoteCall<TResult> CallAsync<TResult>(Func<TFacade, WindowsClientApi.Common.RemoteAsync.CancellableTaskDto<TResult>> call, CancellationToken ct = default);

        IRemoteCall<TResult> CallAsync<TResult>(Func<TFacade, WindowsClientApi.Common.RemoteAsync.TaskDto<TResult>> call, CancellationToken ct = default);

        IRemoteCall CallAsync(Func<TFacade, WindowsClientApi.Common.RemoteAsync.TaskDto> call, CancellationToken ct = default);
    }
}
