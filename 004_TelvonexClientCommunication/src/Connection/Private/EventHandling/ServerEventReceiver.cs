/*
 * Listens on a server's event subscription endpoint through IEventSubscriptionFacade and forwards
 * every received event to the caller's partial result, one event per report.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Connection.Private.EventHandling;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Common;
using CA.Core.Remoting;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication.Connection.Private.EventHandling
{
    /// <summary>
    /// Receives events from the server
    /// </summary>
    internal class ServerEventReceiver : IServerEventReceiver
    {
        private readonly IEventSubscriptionFacade eventSubscriptionFacade;

        public ServerEventReceiver(IEventSubscriptionFacade eventSubscriptionFacade)
        {
            this.eventSubscriptionFacade = eventSubscriptionFacade;
        }

        /// <inheritdoc/>
        public async Task ListenForEventsAsync(IPartialResult<IEnumerable<ServerEventArgs>> partialResult, RemoteUri remoteUri, CancellationToken ct)
        {
            Log.Debug("Listen for {0}", remoteUri);

            // Callback run for each Data item the facade delivers; it converts the item with
            // As<ServerEventArgs>() before reporting it.
            var remoteResults = new RemoteResults<Data>(
                e =>
                    {
                        Log.Debug("Event {0} for {1}", e.Type, remoteUri);
                        partialResult.Report(new[] { e.As<ServerEventArgs>() });
                    });

            // The returned task completes only when GetEventsAsync does, so it lasts as long as
            // the subscription; ct is passed through to stop it.
            await eventSubscriptionFacade.GetEventsAsync(remoteUri, remoteResults, ct);
        }
    }
}
