namespace CA.Core.Telemetering
{
    public interface ITelemetryConfigurationService
    {
        /// <summary>
        /// Whether the user allows anonymous usage data to be sent.
        /// </summary>
        bool CanShareAnonymousData { get; }

        /// <summary>
        /// The user allows anonymous usage data to be sent.
        /// </summary>
        void Enable();

        /// <summary>
        /// The user no longer allows anonymous usage data to be sent.
        /// </summary>
        void Disable();

        event System.EventHandler<TelemetrySettingsChangedEventArgs> TelemetrySettingsChanged;
    }
}
