/*
 * Newtonsoft fills these read-only properties through constructor parameters whose names match the
 * JSON. MayShareAnonymousData decides whether telemetry is sent, and UserId and
 * DeploymentEnvironment are copied into configuration. TelemetryService does not read SessionId.
 */
namespace Telvonex.Vehicle.Data.Telemetry.Model {
    /// <summary>
    /// Response object from the ACS server with the telemetry settings
    /// </summary>
    public class TelemetrySettingsDto {
        public TelemetrySettingsDto(bool mayShareAnonymousData, string sessionId, string userId, string deploymentEnvironment) {
            MayShareAnonymousData = mayShareAnonymousData;
            SessionId = sessionId;
            UserId = userId;
            DeploymentEnvironment = deploymentEnvironment;
        }

        public bool MayShareAnonymousData { get; }

        public string SessionId { get; }

        public string UserId { get; }

        public string DeploymentEnvironment { get; }
    }
}
