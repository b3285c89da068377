/*
 * Listener contract for configuring an event subscription, long-polling for events, and clearing
 * the session id after errors.
 */
using Lannetor.Component.EventBridge.EventListener.Dto;

namespace Lannetor.Component.EventBridge.EventListener;

public interface IAcsEventListener
{
    void ResetSessionIdOnError();
    Task StartLongPollingEventsAsync(SubscriptionListDto subscriptionList, CancellationToken ct);
    Task ConfigureAcsEventSubscription(SubscriptionListDto subscriptions, CancellationToken? ct);
}
