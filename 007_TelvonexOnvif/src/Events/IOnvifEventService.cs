/*
 * Public contract for device events: reading event properties as raw XmlElements or as parsed
 * EventProperty items, and managing a subscription. Within this interface only
 * CreateEventSubscriptionAsync yields an EventSubscription. Pulling, synchronizing, renewing and
 * unsubscribing take that object instead of an OnvifDevice, so creation must come first.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Telvonex.Onvif.Common;
using Telvonex.Onvif.Events.Properties;

namespace Telvonex.Onvif.Events {
    public interface IOnvifEventService {
        Task<IReadOnlyList<XmlElement>> GetXmlEventPropertiesAsync(OnvifDevice device, CancellationToken ct);
        Task<EventSubscription> CreateEventSubscriptionAsync(OnvifDevice device, EventSubscriptionFilter filter,
            string initialTerminationTime, CancellationToken ct);
        /// <summary>
        /// The timeout is a string, like the termination times, not a TimeSpan.
        /// </summary>
        Task<PullMessagesResult> PullMessagesAsync(EventSubscription eventSubscription,
            string timeout, int messageLimit, CancellationToken ct);
        Task<IReadOnlyList<EventProperty>> GetEventPropertiesAsync(OnvifDevice device, CancellationToken ct);
        Task SetSynchronizationPointAsync(EventSubscription eventSubscription, CancellationToken ct);
        Task UnsubscribeAsync(EventSubscription eventSubscription, CancellationToken ct);
        Task RenewEventSubscriptionAsync(EventSubscription eventSubscription, string terminationTime,
            CancellationToken ct);
    }
}
