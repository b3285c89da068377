using System.Net.WebSockets;
using Lannetor.Component.BFF.WS.Dto;

namespace Lannetor.Component.BFF.WS;

public interface IWebSocketSubscriber
{
    Task<string> SubscribeAsync(WebSocket socket, IList<WebSocketTopic> topics);

    Task UnsubscribeAsync(string subscriptionId);

    WebSocketSubscriptionTopicsDto GetActiveSubscriptionTopics();
}
