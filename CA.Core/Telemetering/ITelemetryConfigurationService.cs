namespace CA.Core.Telemetering
{
    public interface ITelemetryConfigurationService
    {
        /// <summary>
        /// Whether the user allows anonymous usage data to be sent.
        /// </summary>
        bool CanShareAnonymousData { get; }

        event System.EventHandler<TelemetrySettingsChangedEventArgs> TelemetrySettingsChanged;
    }
}
