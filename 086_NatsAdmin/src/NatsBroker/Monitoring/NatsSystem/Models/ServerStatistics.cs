/*
 * JSON shape of broker statistics: start time, connection and subscription counts, and sent and
 * received throughput. The start time lets the aggregation detect restarts. Sent and Received are
 * created up front so they are not null when the JSON omits them.
 */
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsBroker.Monitoring.NatsSystem.Models;

public record ServerStatistics
{
    [JsonPropertyName("start")] public DateTimeOffset ServerStartDateAndTime { get; set; }
    [JsonPropertyName("connections")] public int NumberOfConnections { get; set; }
    [JsonPropertyName("total_connections")] public int TotalNumberOfConnections { get; set; }
    [JsonPropertyName("subscriptions")] public int NumberOfSubscriptions { get; set; }
    [JsonPropertyName("sent")] public Throughput Sent { get; set; }
    [JsonPropertyName("received")] public Throughput Received { get; set; }

    public ServerStatistics()
    {
        Sent = new Throughput();
        Received = new Throughput();
    }
}
