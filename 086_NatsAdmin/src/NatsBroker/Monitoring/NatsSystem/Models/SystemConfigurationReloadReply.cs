using System.Text.Json.Serialization;
using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader;

namespace NatsAdmin.NatsBroker.Monitoring.NatsSystem.Models;

/// <summary>
/// Reply to a configuration reload; Error is left null when the reload succeeded.
/// </summary>
[MessageId("systemConfigurationReloadReply")]
[MessageVersion("0.0.0")]
[HeaderVersion("1.0.0")]
public record SystemConfigurationReloadReply
{
    /// <summary>
    ///   Information object describing the NATS broker.
    /// </summary>
    [JsonPropertyName("server")]
    public ServerInformation Server { get; set; } = new();

    /// <summary>
    ///   Optional property representing when an error has occurred during configuration reload.
    /// </summary>
    [JsonPropertyName("error")]
    public ErrorInformation Error { get; set; }
}
