/*
 * Describes the audio encoding of a session with camel-case JSON names, and its ToString gives a
 * one-line summary.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection.Metadata;
using System.Text.Json;
using System.Text.Json.Serialization;
using Lannetor.Component.Core.AudioSessions.Dto;

namespace Lannetor.Component.Core.AudioSessions.Dto;

public class CodecDto
{
    [JsonPropertyName("codec")]
    [RegularExpression(CodecConstants.Codec.G711_ULAW)]
    public required string Codec { get; set; }


    [JsonPropertyName("sampleRate")]
    public required int SampleRate { get; set; }


    [JsonPropertyName("sampleFormat")]
    public required string SampleFormat { get; set; }

    [JsonPropertyName("channelLayout")]
    public required string ChannelLayout { get; set; }

    public override string ToString()
    {
        return $"code: {Codec}, sampleRate: {SampleRate}, sampleFormat: {SampleFormat}, channelLayout: {ChannelLayout}";
    }
}
