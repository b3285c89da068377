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
    }
}
