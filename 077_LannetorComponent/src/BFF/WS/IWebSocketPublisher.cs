namespace Lannetor.Component.BFF.WS;

public interface IWebSocketPublisher
{
    /// <summary>
    /// Sends to one subscription only.
    /// </summary>
    Task PublishMessageAsync(string subscriptionId, WebSocketMessageModel message, CancellationToken ct = default);

    /// <summary>
    /// Sends to every open subscription of the message's topic.
    /// </summary>
    Task PublishMessageAsync(WebSocketMessageModel message, CancellationToken ct = default);
}
