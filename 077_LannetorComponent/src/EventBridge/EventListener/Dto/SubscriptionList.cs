/*
 * Fixed sets of event names: three for the connected state, and only telemetry settings changes
 * for the disconnected state.
 */
namespace Lannetor.Component.EventBridge.EventListener.Dto;

public static class SubscriptionList
{
    public static SubscriptionListDto ConnectedEventSubscriptionList = new SubscriptionListDto
    {
        Subscriptions = ["PluginActionEvent", "WebPageFeatureSelectedEvent", "TelemetrySettingsChangedEvent"]
    };
    
    /// <summary>
    /// TelemetrySettingsChangedEvent is in both lists, so it stays subscribed in either state.
    /// </summary>
    public static SubscriptionListDto DisconnectedEventSubscriptionList = new SubscriptionListDto
    {
        Subscriptions = ["TelemetrySettingsChangedEvent"]
    };
}
