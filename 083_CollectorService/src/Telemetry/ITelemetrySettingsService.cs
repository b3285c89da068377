using CollectorService.Telemetry.Model;

namespace CollectorService.Telemetry;

/// <summary>Wrapper for ACS telemetry settings (that can be changed) and properties for determining if telemetry sending should be allowed.</summary>
public interface ITelemetrySettingsService
{
    /// <summary> Event invoked when consent has been changed.</summary>
#pragma warning disable U2U1005
    event EventHandler ConsentChanged;
#pragma warning restore U2U1005

    /// <summary>Gets the settings applicable for sending telemetry.</summary>
    /// <returns>Settings for telemetry.</returns>
    TelemetrySettingsModel GetTelemetrySettings();

    /// <summary>Updates the data on the telemetry settings-service object with the provided new data.s</summary>
    /// <param name="telemetrySettingsDto">New telemetry-settings.</param>
    internal void UpdateWithSettings(
        TelemetrySettingsModel telemetrySettingsDto);

    /// <summary>Updates the telemetry-settings service with a change in allowed to send anonymous data.</summary>
    /// <param name="mayShareAnonymousData">Value we want to expose of MayShareAnonymousData.</param>
    internal void UpdateWithConsentChange(bool mayShareAnonymousData);
}
