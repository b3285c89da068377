/*
 * Declares one operation that sends settings telemetry for a given session identifier.
 */
namespace Client.Common.Settings
{
    public interface ITelemetrySettingsService
    {
        void SendSettingsTelemetry(string sessionParsedId);
    }
}
