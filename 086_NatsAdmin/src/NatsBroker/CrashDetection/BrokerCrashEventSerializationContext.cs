using System.Text.Json.Serialization;
using NatsAdmin.NatsBroker.CrashDetection.Model;

namespace NatsAdmin.NatsBroker.CrashDetection;

/// <summary>
/// JsonSerializerContext implementation optimized for execution under trimmed applications.
/// </summary>
[JsonSourceGenerationOptions(WriteIndented = true, UseStringEnumConverter = true)]
[JsonSerializable(typeof(BrokerCrashEvent))]
internal partial class BrokerCrashEventSerializationContext : JsonSerializerContext
{
}
