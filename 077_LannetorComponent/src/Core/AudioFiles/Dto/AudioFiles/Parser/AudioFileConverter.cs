using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.AudioFiles.Dto.AudioFiles.Parser;

/// <summary>
/// Reads an audio file of the audio server, whose length may come as a number or as text, and
/// whose path may be missing (then it is empty: a file at the library root).
/// </summary>
public class AudioFileConverter : JsonConverter<AudioFileDto>
{
    public override AudioFileDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
            throw new JsonException("Expected StartObject token");

        using var jsonDoc = JsonDocument.ParseValue(ref reader);
        var root = jsonDoc.RootElement;

        return new AudioFileDto
        {
            Id = GetString(root, "id") ?? throw new JsonException("Missing required 'id' property"),
            Name = GetString(root, "name") ?? throw new JsonException("Missing required 'name' property"),
            Library = GetString(root, "library") ?? throw new JsonException("Missing required 'library' property"),
            Path = GetString(root, "path") ?? string.Empty,
            Length = GetLength(root),
        };
    }

    public override void Write(Utf8JsonWriter writer, AudioFileDto value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteString("id", value.Id);
        writer.WriteString("name", value.Name);
        writer.WriteString("library", value.Library);
        writer.WriteString("path", value.Path);
        writer.WriteNumber("length", value.Length);
        writer.WriteEndObject();
    }

    private static string? GetString(JsonElement root, string name)
    {
        foreach (var property in root.EnumerateObject())
        {
            if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                return property.Value.ValueKind == JsonValueKind.Null ? null : property.Value.ToString();
            }
        }

        return null;
    }

    private static double GetLength(JsonElement root)
    {
        var text = GetString(root, "length");
        return text is null ? 0 : double.Parse(text, CultureInfo.InvariantCulture);
    }
}
