using NatsAdmin.Common;
using NatsAdmin.Telemetry;

namespace NatsAdmin.NatsBroker.Monitoring;

/// <summary>
/// Pings the broker at intervals and offers the resulting throughput and heartbeat telemetry.
/// </summary>
interface INatsBrokerMonitoringService : ILongRunningService, ITelemetrySource
{
}
