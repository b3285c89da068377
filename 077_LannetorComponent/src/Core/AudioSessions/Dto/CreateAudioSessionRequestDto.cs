/*
 * Request body for creating an audio session, holding an optional duplex device and codec plus
 * required priority, targets and type.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.AudioSessions.Dto;

public class CreateAudioSessionRequestDto
{
    [JsonPropertyName("duplexDevice")]
    public DuplexDeviceDto? DuplexDevice { get; set; }

    [JsonPropertyName("codec")]
    public CodecDto? Codec { get; set; }

    [JsonPropertyName("prio")]
    public required string Prio { get; set; }

    [JsonPropertyName("holdup")]
    public int Holdup
    {
        // JSON read only property
        get { return 80; }
    }

    [JsonPropertyName("targets")]
    public required List<String> Targets { get; set; }

    [JsonPropertyName("type")]
    public required string Type { get; set; }
}
