/*
 * Implements ITelemetry, whose Event method takes a category, an event name and any number of
 * property-value pairs.
 */
namespace DatabaseManagement.Telemetry
{
    internal class Telemetry : ITelemetry
    {
        public void Event(string category, string eventName, params (TelemetryProperty Property, string Value)[] properties)
        {
            
        }
    }
}
