/*
 * Server reply carrying sharing consent, a session id and a user id; all three must be set at
 * construction.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Lannetor.Component.Telemetry.Dto;

public class ServerTelemetrySettingsDto
{
    public required bool MayShareAnonymousData { get; set; }
    public required string SessionId { get; set; }
    public required string UserId { get; set; }
}
