/*
 * Categories that tag telemetry, from component heartbeats and onboarding through Acs certificate
 * and API communication, shutdown, unhandled exceptions and broker issues.
 */
namespace NatsAdmin.Telemetry.Model
{
    public enum TelemetryCategory
    {
        ComponentHeartbeat,
        Telemetry,
        NatsAdminComponentOnboarding,
        NatsAdminAcsServerCertificate,
        NatsAdminAcsApiCommunication,
        NatsAdminShutdown,
        NatsAdminUnhandledException,
        NatsBrokerThroughput,
        NatsBrokerCrash,
        NatsBrokerVersion,
        NatsBrokerConfigurationReload
    }
}
