using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CA.Core.Telemetering.Private
{
    /// <summary>
    /// The user's consent to share anonymous usage data, kept in the registry by the telemetry settings; a change
    /// applies to the running program's telemetry at once.
    /// </summary>
    [SingleInstance]
    internal class TelemetryConfigurationService : ITelemetryConfigurationService
    {
        private readonly ITelemetryRegistryIO telemetryRegistryIO;

        public TelemetryConfigurationService(ITelemetryRegistryIO telemetryRegistryIO)
        {
            this.telemetryRegistryIO = telemetryRegistryIO;
        }

        public event EventHandler<TelemetrySettingsChangedEventArgs> TelemetrySettingsChanged;

        public bool CanShareAnonymousData => telemetryRegistryIO.GetTelemetryEnabled();

        public void Enable()
        {
            SetCanShareAnonymousData(true);
        }

        public void Disable()
        {
            SetCanShareAnonymousData(false);
        }

        private void SetCanShareAnonymousData(bool canShareAnonymousData)
        {
            Log.Info("Sharing anonymous usage data: {0}", canShareAnonymousData);
            telemetryRegistryIO.SetTelemetryEnabled(canShareAnonymousData);
            Telemetry.IsEnabled = canShareAnonymousData;
            TelemetrySettingsChanged?.Invoke(this, new TelemetrySettingsChangedEventArgs(canShareAnonymousData));
        }
    }
}
