/*
 * Telemetry event names; only the parameters-validated event is defined.
 */
namespace DbConsole.Telemetering
{
    internal static class TelemetryEvent
    {
        public const string ValidatedParameters = "ValidatedParameters";
    }
}
