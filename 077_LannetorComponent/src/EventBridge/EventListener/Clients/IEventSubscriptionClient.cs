/*
 * Event access in two calls: one opens a session for a subscription list, the other fetches that
 * session's events by its id.
 */
using Lannetor.Component.EventBridge.EventListener.Dto;

namespace Lannetor.Component.EventBridge.EventListener.Clients;

public interface IEventSubscriptionClient
{
    Task<GetEventsSessionResponseDto> GetEventSessionAsync(SubscriptionListDto subscriptionList, CancellationToken ct);
    Task<List<EventResponseDto>> GetEventsAsync(string sessionId, CancellationToken ct);
}
