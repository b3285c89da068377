/*
 * Holds per-day message and byte rates for sending and receiving, measured over a given span of
 * time.
 */
namespace NatsAdmin.NatsBroker.Monitoring;

internal record NatsBrokerPingTelemetry (
    TimeSpan MeasurementTimeSpan,
    double AverageSentMessagesPerDay,
    double AverageSentBytesPerDay,
    double AverageReceivedMessagesPerDay,
    double AverageReceivedBytesPerDay);
