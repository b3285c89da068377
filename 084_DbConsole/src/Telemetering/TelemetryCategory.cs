/*
 * Telemetry category names; only the application category is defined.
 */
namespace DbConsole.Telemetering
{
    internal static class TelemetryCategory
    {
        public const string Application = "Application";
    }
}
