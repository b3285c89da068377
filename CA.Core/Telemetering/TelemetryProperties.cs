using System.Collections.Generic;

namespace CA.Core.Telemetering
{
    /// <summary>Values sent with a telemetry event.</summary>
    public class TelemetryProperties : Dictionary<TelemetryProperty, object>
    {
    }
}
