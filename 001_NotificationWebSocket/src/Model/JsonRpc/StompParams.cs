/*
 * One JSON-RPC params entry, mapped from lowercase JSON names; topic, action and the raw data node
 * are all required.
 */
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace NotificationWebSocket.Model.JsonRpc;

public class StompParams
{
	[JsonPropertyName("topic")]
	public required string Topic { get; set; }

	[JsonPropertyName("action")]
	public required string Action { get; set; }

	[JsonPropertyName("data")]
	public required JsonNode Data { get; set; }
}
