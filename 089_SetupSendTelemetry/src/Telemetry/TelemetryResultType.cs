namespace Setup.SendTelemetry.Telemetry;

internal enum TelemetryResultType
{
    Completed,
    Aborted,
    Unknown,
}
