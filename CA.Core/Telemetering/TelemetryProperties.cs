using System.Collections.Generic;

namespace CA.Core.Telemetering
{
    /// <summary>Values sent with a telemetry event.</summary>
    public class TelemetryProperties : Dictionary<TelemetryProperty, object>
    {
        /// <summary>
        /// Older callers build the values as text.
        /// </summary>
        public static implicit operator TelemetryProperties(Dictionary<TelemetryProperty, string> properties)
        {
            if (properties == null)
            {
                return null;
            }

            var telemetryProperties = new TelemetryProperties();
            telemetryProperties.AddRange(properties);
            return telemetryProperties;
        }

        public void AddRange(IEnumerable<KeyValuePair<TelemetryProperty, string>> properties)
        {
            foreach (var property in properties)
            {
                this[property.Key] = property.Value;
            }
        }
    }
}
