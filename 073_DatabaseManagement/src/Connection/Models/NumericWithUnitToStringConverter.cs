using Newtonsoft.Json;

namespace DatabaseManagement.Connection.Models;

/// <summary>
///     Converts <see cref="NumericWithUnit" /> values to JSON strings and interprets JSON strings as
///     <see cref="NumericWithUnit" /> values.
/// </summary>
public class NumericWithUnitToStringConverter : JsonConverter<NumericWithUnit>
{
    /// <summary>
    /// Writes the value as a single JSON string such as "50MB", not as an object, which matches how
    /// the value is held in memory.
    /// </summary>
    public override void WriteJson(JsonWriter writer, NumericWithUnit? value, JsonSerializer serializer)
    {
        // This check runs before the string cast on purpose: casting a null reference through the
        // implicit operator would throw.
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteValue((string)value);
    }

    /// <summary>
    /// A JSON null gives a null reference. Any other token is cast to string, so a non-string token
    /// such as a bare number throws an InvalidCastException instead of being read as text.
    /// </summary>
    public override NumericWithUnit? ReadJson(JsonReader reader, Type objectType, NumericWithUnit? existingValue,
        bool hasExistingValue, JsonSerializer serializer) =>
        reader.TokenType == JsonToken.Null
            ? null
            : (NumericWithUnit)(string)reader.Value!;
}
