using NotificationWebSocket.Model.JsonRpc;

namespace Lannetor.Component.WebSockets.Consumers;

/// <summary>
/// Handles the JSON-RPC payload of one subscription of the audio server's notification WebSocket.
/// </summary>
public abstract class BaseNotificationHandler : BaseConsumer
{
    public abstract Task HandleMessage(StompPayload notificationMessage);
}
