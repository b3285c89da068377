/*
 * Holds a received frame's headers and JSON-RPC body, as published on the bus.
 */
using NotificationWebSocket.Model.JsonRpc;

namespace NotificationWebSocket.Message;

public class NotificationMessage
{
	public required Dictionary<string, string> Headers { get; init; }

	public required StompPayload Payload { get; init; }
}
