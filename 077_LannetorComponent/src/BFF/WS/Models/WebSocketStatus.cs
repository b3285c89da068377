namespace Lannetor.Component.BFF.WS.Models;

/// <summary>
/// What happened to the payload of a WebSocket message.
/// </summary>
public enum WebSocketStatus
{
    Added,
    Updated,
    Removed,
}
