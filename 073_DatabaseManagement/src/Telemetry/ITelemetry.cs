namespace DatabaseManagement.Telemetry;

/// <summary>
/// Events of the database tools, each with named properties.
/// </summary>
public interface ITelemetry
{
    void Event(string category, string eventName, params (TelemetryProperty Property, string Value)[] properties);
}
