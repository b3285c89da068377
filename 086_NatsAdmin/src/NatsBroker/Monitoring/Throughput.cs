/*
 * Message and byte counts, read from the JSON fields "msgs" and "bytes".
 */
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsBroker.Monitoring;

public record Throughput
{
    [JsonPropertyName("msgs")]
    public int NumberOfMessages { get; set; }

    [JsonPropertyName("bytes")]
    public long NumberOfBytes { get; set; }
}
