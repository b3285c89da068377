namespace Setup.SendTelemetry.Telemetry;

internal enum TelemetryCategory
{
    Installation,
}
