/*
 * Extends the long-running service contract with a method to request telemetry sending.
 */
using NatsAdmin.Common;

namespace NatsAdmin.Telemetry;

interface ITelemetryScheduleService : ILongRunningService
{
    void TriggerTelemetrySending();
}
