namespace DatabaseManagement.Telemetry;

/// <summary>
/// Names of event properties; the tools send none yet.
/// </summary>
public enum TelemetryProperty
{
}
