namespace CollectorService.Telemetry;

/// <summary>Description label of events.</summary>
/// <remarks>Labels are handled separetely from properties, since labels are meant to be consistent between events of the same type
/// while the intent, currently, with properties is to have these be flexible depending on what fits the area of focus.</remarks>
public enum TelemetryEventLabel
{
    /// <summary>Crash data that may exist after the collector-executable crashes.</summary>
    CrashData =0,

    /// <summary>The amount of time the collector-executable has been restarted during a day.</summary>
    RestartCounter = 1,

    /// <summary>Aggregation-result of collector-metrics data. That is, summary data of functional usage of data done at the collector executable.</summary>
    MetricsAggregationResult = 2,

    /// <summary>Proof-of-life signal of the communication gap/interval.</summary>
    OpenTelemetryCollectorHeartBeat = 3,

    /// <summary>The amount of time the process takes from stopping service to all services have been stopped.</summary>
    TotalTimeToStopServices = 4
}
