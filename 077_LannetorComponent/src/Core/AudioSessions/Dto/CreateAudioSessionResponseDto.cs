/*
 * Reply to a session creation request, carrying the assigned id, priority, targets and a type that
 * validation limits to HTTP or WS.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.AudioSessions.Dto;

public class CreateAudioSessionResponseDto
{
    [JsonPropertyName("id")]

    public required string Id { get; set; }

    [JsonPropertyName("prio")]
    public required string Prio { get; set; }

    [JsonPropertyName("targets")]
    public required List<String> Targets { get; set; }

    [JsonPropertyName("type")]
    [System.ComponentModel.DataAnnotations.AllowedValues("HTTP", "WS")]
    public required string Type { get; set; }
}
