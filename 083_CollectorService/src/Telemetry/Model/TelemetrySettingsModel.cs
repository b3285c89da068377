/*
 * Immutable telemetry settings: a consent flag plus session, user and environment strings.
 */
namespace CollectorService.Telemetry.Model
{
	public record TelemetrySettingsModel(
		bool MayShareAnonymousData, 
		string SessionId, 
		string UserId, 
		string DeploymentEnvironment);
}
