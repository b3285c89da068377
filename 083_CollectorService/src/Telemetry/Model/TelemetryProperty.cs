namespace CollectorService.Telemetry.Model;

/// <summary>
///     Telemetry properties, that is, key-values describing what happened in a certain manner in a certain context.
///     For example:
///     1) Log message.
///     2) Something related to time and date.
///     3) Something related to usage.
///     4) Resource usage.
///     5) Something related to the reason behind a telemetry item. or the culprit.
///     6) Configuration of the instance.
///     7) The state of the instance when the logging occurred.
///     8) Identification of the instance, that is, for example, name or ip address (given this is not sensitive data).
///             This could be relevant to check in case a user changes ip address; otherwise we lose track of what happened before the change.
///     9) Error information like exception messages, exceptions names, or inner exceptions.
///     <br />
///     Avoid using properties as a categorization method.
///     Instead, use the relevant specific telemetry types, labels, and categories.
///     That will make filtration easier when searching for specific telemetry that means something.
///     <br />
/// </summary>
public enum TelemetryProperty
{
    /// <summary> Collector service log message.</summary>
    Message = 0,

    /// <summary> Collector service log context.</summary>
    LogContext = 1,

    /// <summary> (Windows) Machine name. </summary>
    ComputerName = 2,

    /// <summary> (Windows) User name.</summary>
    WindowsUserName = 3,

    /// <summary> Total time to stop service asynchronously(ms).</summary>
    TotalTimeToStopServicesInMs = 4,

    /// <summary> Type of exception.</summary>
    ExceptionCategory = 5,

    /// <summary> Name of exception.</summary>
    ExceptionName = 6,

    /// <summary> Stack trace.</summary>
    ExceptionStackTrace = 7,

    /// <summary> Exception message.</summary>
    ExceptionMessage = 8,

    /// <summary> Exception.</summary>
    ExceptionOccurrences = 9,

    /// <summary> The time of when something occurred.</summary>
    OccurrenceTime = 10,

    /// <summary> Collector process execution time.</summary>
    ExecutionTime = 11,

    /// <summary> Collector process exit code.</summary>
    ExitCode = 12,

    /// <summary> Collector process standard error stream.</summary>
    ErrorOut = 13,

    /// <summary>Restart counter</summary>
    RestartCounter = 14,

    /// <summary>Start date.</summary>
    StartDate = 15,

    /// <summary>End date.</summary>
    EndDate = 16,

    /// <summary>Metrics aggregate.</summary>
    MetricsAggregate = 17,

    /// <summary> Service start time UTC.</summary>
    ServiceStartedUtcTime = 18,

    /// <summary> Service up-time hours.</summary>
    ServiceUptimeHours = 19,
}
