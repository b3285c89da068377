/*
 * Reply to a system ping, with JSON names matching the broker's payload.
 */
using System.Text.Json.Serialization;
using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader;

namespace NatsAdmin.NatsBroker.Monitoring.NatsSystem.Models;

/// <summary>
/// Carries the server's identity under "server" and its basic statistics under "statsz". Both
/// default to empty objects rather than null.
/// </summary>
[MessageId("systemPingReply")]
[MessageVersion("0.0.0")]
[HeaderVersion("1.0.0")]
public record SystemPingReply
{
    /// <summary>
    ///   Information object describing the server.
    /// </summary>
    [JsonPropertyName("server")]
    public ServerInformation Server { get; set; } = new();

    /// <summary>
    ///   Basic server statistics.
    /// </summary>
    [JsonPropertyName("statsz")]
    public ServerStatistics Statistics { get; set; } = new();
}
