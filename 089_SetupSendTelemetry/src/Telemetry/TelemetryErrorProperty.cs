namespace Setup.SendTelemetry.Telemetry;

internal enum TelemetryErrorProperty
{
    Action,
    StartDateTime,
    EndDateTime,
    ComputerName,
}
