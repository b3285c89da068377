/*
 * JSON shape of the broker's id, version and clock time; that time orders the pings and measures
 * the elapsed time between them.
 */
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsBroker.Monitoring.NatsSystem.Models;

public record ServerInformation
{
    [JsonPropertyName("id")] public string Id { get; set; }
    [JsonPropertyName("ver")] public string Version { get; set; }
    [JsonPropertyName("time")] public DateTimeOffset CurrentDateAndTime { get; set; }

    public ServerInformation()
    {
        Id = string.Empty;
        Version = string.Empty;
    }
}
