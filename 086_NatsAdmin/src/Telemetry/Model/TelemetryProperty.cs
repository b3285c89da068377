/*
 * Keys for telemetry properties: host and user identity, log context and message, exception
 * details with occurrence counts, component and reload counts, broker version, per-day message and
 * byte averages, and crash details.
 */
namespace NatsAdmin.Telemetry.Model
{
    public enum TelemetryProperty
    {
        Message,
        LogContext,
        ComputerName,
        WindowsUserName,
        TotalTimeToStopServicesInMs,
        ExceptionCategory,
        ExceptionName,
        ExceptionStackTrace,
        ExceptionMessage,
        ExceptionOccurrences,
        NumberOfRegisteredComponents,
        NumberOfReloadSignalsSent,
        NatsBrokerVersion,
        AverageSentMessagesPerDay,
        AverageSentBytesPerDay,
        AverageReceivedMessagesPerDay,
        AverageReceivedBytesPerDay,
        CrashDetectionContext,
        ServerLogTail,
        CrashEventTimeCreated,
        CrashType
    }
}
