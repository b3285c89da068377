/*
 * Settings with consent, session id, user id and deployment environment. Consent is not required
 * and defaults to false.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Lannetor.Component.Telemetry.Dto;

public class TelemetrySettingsDto
{
    public bool MayShareAnonymousData { get; set; }
    public required string SessionId { get; set; }
    public required string UserId { get; set; }
    public required string DeploymentEnvironment { get; set; }
}
