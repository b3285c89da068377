namespace Lannetor.Component.BFF.WS;

/// <summary>
/// What a front-end WebSocket subscription listens to.
/// </summary>
public enum WebSocketTopic
{
    Connection,
    DeviceStatus,
    Bonjour,
    Site,
}
