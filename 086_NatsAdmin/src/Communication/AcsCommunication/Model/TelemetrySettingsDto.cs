/*
 * Immutable telemetry settings read from the server; the parameterless constructor gives the
 * failure fallback with sharing off and empty strings.
 */
using System.Text.Json.Serialization;

namespace NatsAdmin.Communication.AcsCommunication.Model;

public class TelemetrySettingsDto
{
    /// <summary>
    /// JsonConstructor makes the serializer bind JSON properties to these parameters by name, since
    /// the properties have no setters.
    /// </summary>
    [JsonConstructor]
    public TelemetrySettingsDto(bool mayShareAnonymousData, string sessionId, string userId, string deploymentEnvironment)
    {
        MayShareAnonymousData = mayShareAnonymousData;
        SessionId = sessionId;
        UserId = userId;
        DeploymentEnvironment = deploymentEnvironment;
    }

    public TelemetrySettingsDto()
        : this(false, string.Empty, string.Empty, string.Empty)
    {
    }

    public bool MayShareAnonymousData { get; }
    public string SessionId { get; }
    public string UserId { get; }
    public string DeploymentEnvironment { get; }
}
