using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using NatsAdmin.NatsConfiguration.UserConfigurationFile;

namespace NatsAdmin.Common.Serialization;

/// <summary>
/// Reads and writes one JSON file with the given source-generated type information; written with
/// DefaultJsonWriterOptionsProvider's writer settings, so subjects keep their '>' (the broker's
/// configuration parser takes no \u escapes).
/// </summary>
public class JsonFileSerializer<T>(string filePath, JsonTypeInfo<T> typeInfo) : ISerializer<T>
{
    public T Deserialize()
    {
        using var stream = File.OpenRead(filePath);
        return JsonSerializer.Deserialize(stream, typeInfo) ?? throw new InvalidDataException($"'{filePath}' holds no {typeof(T).Name}.");
    }

    public void Serialize(T obj)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath))!);
        using var stream = File.Create(filePath);
        using var writer = new Utf8JsonWriter(stream, DefaultJsonWriterOptionsProvider.Options);
        JsonSerializer.Serialize(writer, obj, typeInfo);
    }
}
