using System.Text.Json.Serialization;
using NatsAdmin.NatsConfiguration.UserConfigurationFile.Model;

namespace NatsAdmin.NatsConfiguration.UserConfigurationFile;

[JsonSourceGenerationOptions(WriteIndented = true, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
[JsonSerializable(typeof(UserConfigurationRoot))]
internal partial class UserConfigurationSerializationContext : JsonSerializerContext
{
}
