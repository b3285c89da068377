using System.Collections.Generic;

namespace CA.Core.Telemetering
{
    /// <summary>Values sent with a telemetry event.</summary>
    public class TelemetryProperties : Dictionary<TelemetryProperty, object>
    {
        public void AddRange(IEnumerable<KeyValuePair<TelemetryProperty, string>> properties)
        {
            foreach (var property in properties)
            {
                this[property.Key] = property.Value;
            }
        }
    }
}
