namespace NatsAdmin.Telemetry.Model;

/// <summary>
/// Represents telemetry settings for the NATS Admin application.
/// </summary>
/// <param name="MayShareAnonymousData">
/// <see langword="true" /> if the NATS Admin application may share anonymous data such as machine specs with the vendor.
/// </param>
/// <param name="SessionId">The anonymous session ID.</param>
/// <param name="UserId">The anonymous user ID.</param>
/// <param name="DeploymentEnvironment">The deployment environment of the NATS Admin application.</param>
public record TelemetrySettingsModel(
    bool MayShareAnonymousData,
    string SessionId,
    string UserId,
    string DeploymentEnvironment);
