/*
 * Defines the JSON envelope for web socket messages: a required topic, status and untyped payload,
 * plus a timestamp that defaults to UTC time at construction.
 */
using Lannetor.Component.BFF.WS.Models;
using System.Text.Json.Serialization;

namespace Lannetor.Component.BFF.WS;

public class WebSocketMessageModel
{
    [JsonPropertyName("topic")]
    public required WebSocketTopic Topic { get; init; }

    [JsonPropertyName("status")]
    public required WebSocketStatus Status { get; init; }

    [JsonPropertyName("payload")]
    public required object Payload { get; init; }

    [JsonPropertyName("timestamp")]
    public DateTime Timestamp { get; init; } = DateTime.UtcNow;
    
}
