/*
 * Event source contract exposing an event name and an ACAP name, with cancellable async methods to
 * send event data and to start subscriptions.
 */
using Telvonex.Vehicle.Data.EventSubscription.Model;

namespace Telvonex.Vehicle.Data.Service;

public interface IEventService
{
    string EventName { get; }
    string AcapName { get; }
    Task SendEventDataAsync(IEnumerable<Event> deviceEvents, CancellationToken ct);
    Task StartEventSubscriptionAsync(IEnumerable<Event> deviceChangeEvents, CancellationToken ct);
}
