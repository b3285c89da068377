// Stand-in for the ACS server's event subscription facade: a subscription lasts until the client
// cancels it; meanwhile every published server event is reported to it.
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Remoting;

namespace AcsServerHost
{
    public sealed class EventSubscriptionFacade : IEventSubscriptionFacade
    {
        private readonly ServerEvents events;

        public EventSubscriptionFacade(ServerEvents events)
        {
            this.events = events;
        }

        public async Task GetEventsAsync(Uri uri, IRemoteResults<Data> results, CancellationToken ct)
        {
            events.Subscribe(results);
            try
            {
                await Task.Delay(Timeout.Infinite, ct).ConfigureAwait(false);
            }
            finally
            {
                events.Unsubscribe(results);
            }
        }

        public Task RegisterEventHandlerAsync(Uri uri, IRemoteResults<Data> results, CancellationToken ct) => GetEventsAsync(uri, results, ct);
    }
}
