/*
 * Settings that Initialize reads: the sharing flag turns telemetry on or off, and the session and
 * user ids go into the context.
 */
namespace Lannetor.Component.Telemetry.Dto;

public class ServerTelemetrySettingsDto
{
    public required bool MayShareAnonymousData { get; init; }
    public required string SessionId { get; init; }
    public required string UserId { get; init; }
}
