/*
 * Wraps the event names to subscribe to in one required list.
 */
namespace Lannetor.Component.EventBridge.EventListener.Dto;

public class SubscriptionListDto
{
    public required List<string> Subscriptions { get; init; }
}
