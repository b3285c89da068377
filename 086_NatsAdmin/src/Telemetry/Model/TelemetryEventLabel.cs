/*
 * Labels for telemetry events, covering counts, heartbeats, averages, crashes, stop timing and
 * reload signals.
 */
namespace NatsAdmin.Telemetry.Model;

public enum TelemetryEventLabel
{
    NumberOfRegisteredComponents,
    AverageSentAndReceivedMessagesAndBytes,
    NatsAdminHeartbeat,
    NatsBrokerHeartbeat,
    BrokerCrashEvent,
    TotalTimeToStopServices,
    NatsBrokerReloadSignalSent
}
