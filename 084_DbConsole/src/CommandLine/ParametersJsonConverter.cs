/*
 * Writes a parameter set as a JSON object with one member per public property, named after the
 * property. Nested parameter sets and argument values are handed back to the serializer, so
 * converters registered with it can format them. Reading throws.
 */
using DbConsole.CommandLine.Arguments;
using Newtonsoft.Json;
using System.Reflection;

namespace DbConsole.CommandLine
{
    internal class ParametersJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            foreach (var property in value.GetType().GetProperties())
            {
                var propertyValue = property.GetValue(value);

                // A null nested parameter set is left out rather than written as null.
                if (property.PropertyType.IsAssignableTo(typeof(IParameters)) && propertyValue == null)
                {
                    continue;
                }

                // Commands are written by enum name, for example Restore rather than 2.
                if (propertyValue is Command)
                {
                    writer.WritePropertyName(property.Name);
                    writer.WriteValue(propertyValue.ToString());
                    continue;
                }

                // Unset arguments are omitted, so a false BoolArgument or an empty list does not
                // appear.
                if (propertyValue is IArgument arg &&
                    !arg.HasValue)
                {
                    continue;
                }

                writer.WritePropertyName(property.Name);
                serializer.Serialize(writer, propertyValue);
            }

            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer) => throw new System.NotSupportedException();

        public override bool CanConvert(System.Type objectType) => objectType.IsAssignableTo(typeof(IParameters));
    }
}
