/*
 * The JSON-RPC body of a MESSAGE frame, with version, method and a list of params, all required
 * when deserialized.
 */
using System.Text.Json.Serialization;

namespace NotificationWebSocket.Model.JsonRpc;

public class StompPayload
{
	[JsonPropertyName("jsonrpc")]
	public required string JsonRpc { get; init; }

	[JsonPropertyName("method")]
	public required string Method { get; init; }

	[JsonPropertyName("params")]
	public required List<StompParams> Params { get; init; }
}
