/*
 * View model for the server telemetry switch. It reads the current status from the server, follows
 * status events from the event messenger, and sends user changes back to the server.
 * lastKnownTelemetryStatus records what the server is believed to hold. The IsTelemetryEnabled
 * setter sends an update only when the new value differs from both the previous value and that
 * known status, so values arriving from a load or an event are not sent back. The event
 * subscription lasts from OnLoaded to OnUnloaded, and each new update cancels the previous one.
 */
namespace Client.Configuration.Server.General.Acs
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.Common.ServerTelemetrySetting;

    internal static class TelemetryStatusToBoolConverter
    {
        /// <summary>
        /// Unknown maps to null and Enabled to true; any other status maps to false.
        /// </summary>
        public static bool? ToBoolean(this TelemetryStatus telemetryStatus)
        {
            return telemetryStatus == TelemetryStatus.Unknown
                ? ((bool?)null)
                : telemetryStatus == TelemetryStatus.Enabled;
        }

        public static TelemetryStatus ToTelemetryStatus(this bool telemetryStatus)
        {
            return telemetryStatus ? TelemetryStatus.Enabled : TelemetryStatus.Disabled;
        }
    }

    public class ServerTelemetryViewModel : ViewModelBase
    {
        private readonly IServerTelemetryFacade serverTelemetryFacade;
        private readonly IViewService viewService;
        private readonly IEventMessenger eventMessenger;
        /// <summary>
        /// Starts as Unknown, which blocks any update until the status has been read or received.
        /// </summary>
        private TelemetryStatus lastKnownTelemetryStatus;

        private ServerId selectedServerId;
        private CancellationTokenSource applyChangesCancellationTokenSource;

        public ServerTelemetryViewModel(
            ServerId selectedServerId,
            IServerTelemetryFacade serverTelemetryFacade,
            IViewService viewService,
            IEventMessenger eventMessenger)
        {
            this.lastKnownTelemetryStatus = TelemetryStatus.Unknown;
            this.selectedServerId = selectedServerId;
            this.serverTelemetryFacade = serverTelemetryFacade;
            this.viewService = viewService;
            this.eventMessenger = eventMessenger;
        }

        public bool IsTelemetryEnabled
        {
            get => this.Get<bool>();
            set
            {
                bool oldStatusValue = this.IsTelemetryEnabled;
                this.Set(value);
                this.ApplyTelemetryStatusFromCheckBox(value, oldStatusValue);
                // Recorded after the apply check, so the next change is compared against the value
                // just set.
                this.lastKnownTelemetryStatus = this.IsTelemetryEnabled.ToTelemetryStatus();
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Keeps the switch in step with status changes published while the view is loaded.
            this.eventMessenger.Subscribe<ServerTelemetryStatusEventArgs>(this.TelemetryStatusChanged);
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Disposes without cancelling, so an update in flight still runs.
            this.eventMessenger.Unsubscribe<ServerTelemetryStatusEventArgs>(this.TelemetryStatusChanged);
            CancellationTokenHandler.DisposeCancellationTokenSource(ref this.applyChangesCancellationTokenSource);
        }

        public async Task LoadServerTelemetrySettingsAsync(ServerId serverId, CancellationToken ct)
        {
            this.selectedServerId = serverId;
            await this.LoadTelemetrySettingsAsync(serverId, ct);
        }

        private void ApplyTelemetryStatusFromCheckBox(bool newStatusValue, bool oldStatusValue)
        {
            // Example: the status loads as enabled, so the known status is Enabled and the value
            // is true. When the user unchecks, old is true, new is false and the known status maps
            // to true, which differs from false, so an update is sent.
            if (oldStatusValue != newStatusValue
                && this.lastKnownTelemetryStatus != TelemetryStatus.Unknown
                && this.lastKnownTelemetryStatus.ToBoolean() != newStatusValue)
            {
                this.ApplyTelemetrySettings(this.IsTelemetryEnabled);
            }
        }

        private void TelemetryStatusChanged(ServerTelemetryStatusEventArgs e)
        {
            this.lastKnownTelemetryStatus = e.IsTelemetryEnabled.ToTelemetryStatus();
            // The known status is set first, so the setter's check sees a match and sends nothing.
            this.IsTelemetryEnabled = e.IsTelemetryEnabled;
        }

        private async Task LoadTelemetrySettingsAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                var currentSetting = await this.serverTelemetryFacade.GetServerTelemetryStatusAsync(serverId, ct);
                this.lastKnownTelemetryStatus = currentSetting.IsTelemetryEnabled.ToTelemetryStatus();
                // Same ordering as in TelemetryStatusChanged, so the loaded value is not sent back
                // to the server.
                this.IsTelemetryEnabled = currentSetting.IsTelemetryEnabled;
            }
            catch (InvalidOperationException e)
            {
                Log.Warn(e);
                this.viewService.ShowMessageBox(
                    this,
                    Properties.Resources.Failed_to_retrieve_the_Telemetry,
                    Properties.Resources.Server_Telemetry,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Warning);
            }
        }

        private void ApplyTelemetrySettings(bool telemetrySwitch)
        {
            CancellationTokenHandler.RenewCancellationTokenSource(ref this.applyChangesCancellationTokenSource);
            // Captures the server selected at the moment of the change. The task is not awaited,
            // so errors are logged inside ApplyTelemetrySettingsAsync.
            _ = this.ApplyTelemetrySettingsAsync(
                    new TelemetryStatusDto(this.selectedServerId, telemetrySwitch),
                    this.applyChangesCancellationTokenSource.Token)
                .FailOnFaulted();
        }

        private async Task ApplyTelemetrySettingsAsync(TelemetryStatusDto status, CancellationToken ct)
        {
            try
            {
                // Stops before calling the server if a newer change has already cancelled this
                // one.
                ct.ThrowIfCancellationRequested();
                await this.serverTelemetryFacade.UpdateServerTelemetryStatusAsync(status, ct);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Saving Telemetry status was cancelled.");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // The switch is not reverted on failure, so it keeps showing the value the user
                // chose.
                Log.Warn("Error when setting the Server's Telemetry setting to {0}. Exception: {1}", status.IsTelemetryEnabled, e);
            }
        }
    }
}
