/*
 * Contract for listening on a server's event subscription endpoint and passing the received events
 * on as partial results until the listening task ends or ct cancels it.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Common;
using WindowsClientApi.Common;

namespace Telvonex.ClientCommunication.Connection.Private.EventHandling
{
    /// <summary>
    /// Implemented by ServerEventReceiver, which reports each event as its own single-item batch.
    /// </summary>
    internal interface IServerEventReceiver
    {
        /// <summary>
        /// Start the async listening for events from the server
        /// </summary>
        /// <param name="partialResult">
        /// The partial result that is reported continuously to.
        /// The return value of the PartialResultDispatched event contains a IAsyncEnumerable callback to the server.
        /// </param>
        /// <param name="remoteEndPoint">Eventsubscription facade endpoint</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Async Task result</returns>
        Task ListenForEventsAsync(IPartialResult<IEnumerable<ServerEventArgs>> partialResult, RemoteUri remoteEndPoint, CancellationToken ct);
    }
}
