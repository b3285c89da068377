/*
 * Gives consumers one deserialization path: JsonWrapper with case-insensitive property names,
 * nulls skipped on write, and converters for audio sessions and audio files. JSON, NotSupported
 * and ArgumentNull failures become DeserializeException carrying the raw input; other exceptions
 * pass through unchanged.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Lannetor.Component.Core.AudioFiles.Dto.AudioFiles.Parser;
using Lannetor.Component.Core.AudioSessions.Dto.AudioSessions.Parser;
using Lannetor.Component.Shared;
using Lannetor.Component.WebSockets.Consumers.Exceptions;

namespace Lannetor.Component.WebSockets.Consumers;

public abstract class BaseConsumer
{
    public T DeserializeMessage<T>(string data)
    {
        try
        {
            return JsonWrapper.Deserialize<T>(data, jsonSerializerOptions, true);
        }
        catch (Exception ex)
                   when (ex is JsonException or NotSupportedException or ArgumentNullException)
        {
            throw new DeserializeException($"Failed to deserialize {data} into T", ex);
        }
    }
    /// <summary>
    /// Each consumer instance builds its own options.
    /// </summary>
    private readonly JsonSerializerOptions jsonSerializerOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters =
        {
            new AudioSessionConverter(),
            new AudioFileConverter()
        }
    };
}
