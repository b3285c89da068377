/*
 * Declares ping telemetry steps: adding a SystemPingReply to an aggregation, and computing
 * NatsBrokerPingTelemetry from a current and an older reply.
 */
using NatsAdmin.NatsBroker.Monitoring.NatsSystem.Models;

namespace NatsAdmin.NatsBroker.Monitoring;

interface INatsBrokerTelemetryDataAggregationService
{
    SystemPingReply AddPingToAggregation(SystemPingReply currentPingResponse);
    NatsBrokerPingTelemetry CalculateTelemetryFromPing(SystemPingReply currentPingResponse, SystemPingReply olderPingResponse);
}
