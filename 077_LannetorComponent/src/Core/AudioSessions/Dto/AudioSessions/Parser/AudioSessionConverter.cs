/*
 * Reads polymorphic audio session JSON by buffering the object, picking a concrete session class
 * from its "type" string, and deserializing the same text again as that class. Writing serializes
 * the value as its runtime class.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.AudioSessions.Dto.AudioSessions.Parser;

public class AudioSessionConverter : JsonConverter<AudioSessionDto>
{
    public override AudioSessionDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
            throw new JsonException("Expected StartObject token");

        // ParseValue consumes the whole object from the reader, so the "type" property can be
        // found wherever it sits and the raw text can be reused afterward.
        using var jsonDoc = JsonDocument.ParseValue(ref reader);
        var root = jsonDoc.RootElement;
        
        if (!root.TryGetProperty("type", out var typeElement))
            throw new JsonException("Missing required 'type' property");

        var typeString = typeElement.GetString();
        if (string.IsNullOrEmpty(typeString))
            throw new JsonException("Invalid 'type' property value");

        // Matching is case-sensitive, so "ws" or "Http" throw as unknown types.
        Type targetType = typeString switch
        {
            "HTTP" => typeof(HttpAudioSessionDto),
            "WS" => typeof(WebSocketAudioSessionDto),
            "RTP" => typeof(RtpAudioSessionDto),
            "SIP" => typeof(SipAudioSessionDto),
            _ => throw new JsonException($"Unknown audio session type: {typeString}")
        };
        
        var json = root.GetRawText();

        var result = JsonSerializer.Deserialize(json, targetType, options) as AudioSessionDto;
        
        return result ?? throw new JsonException($"Failed to deserialize to {targetType.Name}");
    }

    public override void Write(Utf8JsonWriter writer, AudioSessionDto value, JsonSerializerOptions options)
    {
        // Passing the runtime type writes the derived class's own properties, not only the base
        // members.
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }
}
