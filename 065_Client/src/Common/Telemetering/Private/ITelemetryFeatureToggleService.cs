namespace Client.Common.Telemetering.Private
{
    /// <summary>
    /// What <see cref="TelemetryService"/> uses of <see cref="TelemetryFeatureToggleService"/>.
    /// </summary>
    public interface ITelemetryFeatureToggleService
    {
        void SendFeatureTogglesToTelemetry(string parsedId);
    }
}
