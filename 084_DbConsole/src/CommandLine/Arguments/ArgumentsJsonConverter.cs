/*
 * Writes command line arguments to JSON as strings, using each argument's ToString. A list
 * argument becomes a JSON array with one string per item. Reading is not supported, and any
 * non-argument value throws.
 */
using Telvonex.Core.Text;
using DbConsole.CommandLine.Path;
using Newtonsoft.Json;
using System;

namespace DbConsole.CommandLine.Arguments
{
    internal class ArgumentsJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            switch (value)
            {
                // This case must stay before the IArgument case: a ListArgument is also an
                // IArgument and would otherwise be written as one bracketed string.
                case IListArgument listArgument:
                    writer.WriteStartArray();
                    foreach (var item in listArgument)
                    {
                        writer.WriteValue(item.ToString());
                    }
                    writer.WriteEndArray();
                    break;
                case IArgument nonListArgument:
                    // Because ToString is used, a SecretStringArgument is written as <MASKED>
                    // rather than its text.
                    writer.WriteValue(nonListArgument.ToString());
                    break;
                default:
                    throw new JsonSerializationException(Txt.I($"Unsupported argument type: {value?.GetType()}"));
            }
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer) => throw new System.NotSupportedException();

        public override bool CanConvert(System.Type objectType) => objectType.IsAssignableTo(typeof(IArgument));
    }
}
