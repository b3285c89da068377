/*
 * JSON shape of a numeric error code and its description; Description defaults to empty, so it is
 * not null when absent.
 */
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsBroker.Monitoring.NatsSystem.Models;

public record ErrorInformation
{
    [JsonPropertyName("code")] public int Code { get; set; }
    [JsonPropertyName("description")] public string Description { get; set; }

    public ErrorInformation() => Description = string.Empty;
}
