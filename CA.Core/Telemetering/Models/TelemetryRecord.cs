namespace CA.Core.Telemetering.Models
{
    /// <summary>
    /// One telemetry event: its category, a label naming it and its properties.
    /// </summary>
    public class TelemetryRecord
    {
        public string Label { get; set; }

        public TelemetryCategory Category { get; set; }

        public TelemetryProperties Properties { get; set; }
    }
}
