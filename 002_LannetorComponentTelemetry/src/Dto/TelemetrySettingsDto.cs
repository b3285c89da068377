/*
 * Settings with sharing off by default; the two ids and the environment must be set when the
 * object is created.
 */
namespace Lannetor.Component.Telemetry.Dto;

public class TelemetrySettingsDto
{
    public bool MayShareAnonymousData { get; set; } = false;
    public required string SessionId { get; set; }
    public required string UserId { get; set; }
    public required string DeploymentEnvironment { get; set; }
}
