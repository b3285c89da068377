/*
 * Server telemetry settings read by GetServerTelemetrySettingsAsync and deserialized through the
 * attributed constructor.
 */
using System.Text.Json.Serialization;

namespace CollectorService.Communication.AcsCommunication.Model;

public class TelemetrySettingsDto
{
    [JsonConstructor]
    public TelemetrySettingsDto(bool mayShareAnonymousData, string sessionId, string userId, string deploymentEnvironment)
    {
        this.MayShareAnonymousData = mayShareAnonymousData;
        this.SessionId = sessionId;
        this.UserId = userId;
        this.DeploymentEnvironment = deploymentEnvironment;
    }

    /// <summary>
    /// Fallback for a failed fetch: sharing is off and the session, user and environment strings
    /// are empty.
    /// </summary>
    public TelemetrySettingsDto() : this(false, string.Empty, string.Empty, string.Empty)
    {
    }

    public bool MayShareAnonymousData { get; }

    public string SessionId { get; }

    public string UserId { get; }

    public string DeploymentEnvironment { get; }
}
