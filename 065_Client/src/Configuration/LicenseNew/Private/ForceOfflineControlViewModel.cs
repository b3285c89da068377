/*
 * Backs the force-offline toggle for the server the parent page selects. UpdateSelectedServer
 * records that server and fetches its connectivity status in the background. That fetch and the
 * ConnectivityStatusChanged event, which is subscribed while the control is loaded, both feed
 * RefreshForceOffline. RefreshForceOffline copies IsForceOffline only from statuses for the
 * recorded server. ForceOfflineCommand sends the current IsForceOffline value to the service for
 * that server. Separate sources for fetching and for setting share one lock, and both are
 * cancelled on unload.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.LicenseHandlingNew;

namespace Client.Configuration.LicenseNew.Private
{
    public class ForceOfflineControlViewModel : ViewModelBase
    {
        private readonly IConnectivityStatusService connectivityStatusService;

        private readonly object cancellationTokenSourceLock = new object();

        private CancellationTokenSource setForceOfflineCts;
        private CancellationTokenSource getConnectivityStatusCts;

        /// <summary>
        /// Holds its default value until the parent first calls UpdateSelectedServer; used by both
        /// the toggle request and the status filter.
        /// </summary>
        private ServerId selectedServerId;

        public ForceOfflineControlViewModel(IConnectivityStatusService connectivityStatusService)
        {
            this.connectivityStatusService = connectivityStatusService;
            // The command takes no parameter and sends whatever IsForceOffline holds when it runs.
            ForceOfflineCommand = new RelayCommand(ForceOffline);
        }

        public ICommand ForceOfflineCommand { get; }

        public bool IsForceOffline
        {
            get => Get<bool>();
            set => Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            connectivityStatusService.ConnectivityStatusChanged += OnConnectivityStatusChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            connectivityStatusService.ConnectivityStatusChanged -= OnConnectivityStatusChanged;
            LicenseManagementHelper.CancelAndDisposeCts(ref setForceOfflineCts, cancellationTokenSourceLock);
            LicenseManagementHelper.CancelAndDisposeCts(ref getConnectivityStatusCts, cancellationTokenSourceLock);
        }

        public void UpdateSelectedServer(ServerId newServerId)
        {
            Log.Debug($"Selected server changed to server {newServerId}");
            selectedServerId = newServerId;

            // Each new selection cancels the previous fetch, so a slow reply for an older server
            // is less likely to arrive.
            var cancellationToken = LicenseManagementHelper.ResetCtsToken(ref getConnectivityStatusCts, cancellationTokenSourceLock);
            Task.Run(async () =>
            {
                // Reads the field inside the task, so the id used is the one current when the task
                // runs.
                var connectivityStatus = await connectivityStatusService.GetConnectivityStatusAsync(selectedServerId, cancellationToken);
                RefreshForceOffline(connectivityStatus);
            });
        }

        private void OnConnectivityStatusChanged(object sender, EventArgs<ConnectivityStatus> e)
        {
            RefreshForceOffline(e.Data);
        }

        private void ForceOffline()
        {
            Log.Info($"User toggled force offline to {IsForceOffline}");

            // A new toggle cancels any unfinished earlier toggle request, leaving only the latest
            // one uncancelled.
            var cancellationToken = LicenseManagementHelper.ResetCtsToken(ref setForceOfflineCts, cancellationTokenSourceLock);
            Task.Run(async () =>
            {
                await connectivityStatusService.ToggleForceOfflineAsync(selectedServerId, IsForceOffline, cancellationToken);
            });
        }

        private void RefreshForceOffline(ConnectivityStatus connectivityStatus)
        {
            // Statuses for servers other than the recorded one are ignored, whether they come from
            // the event or from the fetch.
            if (connectivityStatus?.ServerId != selectedServerId)
            {
                return;
            }

            IsForceOffline = connectivityStatus.IsForceOffline;
            Log.Debug($"Force offline refreshed to {IsForceOffline}");
        }
    }
}
