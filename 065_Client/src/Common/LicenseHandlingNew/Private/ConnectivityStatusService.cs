/*
 * Reports each server's license connection status. It is active only when the development toggle
 * that keeps LicenseSubscriptionService idle is set. Start subscribes to status-updated events
 * from the event messenger; each event triggers a background fetch of the current status, and a
 * successful fetch raises ConnectivityStatusChanged. Stop unsubscribes and cancels fetches that
 * are still running. Forcing offline and refreshing are passed straight to the facade, and their
 * exceptions reach the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common.LicensingNew;
using WindowsClientApi.Common.LicensingNew.Events;
using ServerManagementDto = WindowsClientApi.Common.ServerManagement;

namespace Client.Common.LicenseHandlingNew.Private;

[SingleInstance]
public class ConnectivityStatusService : IConnectivityStatusService
{
    private readonly ILicenseConnectivityFacade licenseConnectivityFacade;
    private readonly IEventMessenger eventMessenger;
    /// <summary>
    /// Created by Start and cancelled, disposed and cleared by Stop; every fetch started from an
    /// event uses its token.
    /// </summary>
    private CancellationTokenSource getConnectivityStatusCts;

    public ConnectivityStatusService(ILicenseConnectivityFacade licenseConnectivityFacade, IEventMessenger eventMessenger)
    {
        this.licenseConnectivityFacade = licenseConnectivityFacade;
        this.eventMessenger = eventMessenger;
    }

    public event EventHandler<EventArgs<ConnectivityStatus>> ConnectivityStatusChanged;

    public void Start()
    {
        if (!DevelopmentFeatures.ACSP)
        {
            return;
        }
        
        this.getConnectivityStatusCts = new CancellationTokenSource();
        this.eventMessenger.Subscribe<LicenseConnectionStatusUpdatedEventArgs>(this.OnConnectionStatusUpdated);
        Log.Debug("Subscribed to server license connection status updates.");
    }

    public void Stop()
    {
        if (!DevelopmentFeatures.ACSP)
        {
            return;
        }
        
        this.eventMessenger.Unsubscribe<LicenseConnectionStatusUpdatedEventArgs>(this.OnConnectionStatusUpdated);
        Log.Debug("Unsubscribed from server license connection status updates.");

        this.getConnectivityStatusCts?.Cancel();
        this.getConnectivityStatusCts?.Dispose();
        this.getConnectivityStatusCts = null;
    }

    /// <summary>
    /// Returns null rather than throwing when the fetch is cancelled or fails with an exception
    /// that IsNotFatal accepts; callers must check for null.
    /// </summary>
    public async Task<ConnectivityStatus> GetConnectivityStatusAsync(ServerId serverId, CancellationToken ct)
    {
        ConnectivityStatus connectivityStatus = null;
        try
        {
            Log.Debug($"Attempting to fetch connection status for server {serverId}.");
            var connectionStatus = Convert.ToLicenseConnectionStatus(await this.licenseConnectivityFacade.GetConnectionStatusAsync((ServerManagementDto.ServerIdDto)serverId, ct));
            connectivityStatus = new ConnectivityStatus(serverId, connectionStatus);
        }
        catch (OperationCanceledException)
        {
            Log.Info($"Retrieval of the license connection status was canceled.");
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Failed to get license connection status. {e}");
        }

        return connectivityStatus;
    }

    /// <summary>
    /// Nothing is caught here, so a failed call faults the returned task.
    /// </summary>
    public async Task ToggleForceOfflineAsync(ServerId serverId, bool forceOffline, CancellationToken ct)
    {
        Log.Info($"Prompting server to set manual licensing to {forceOffline.ToString()}");
        await this.licenseConnectivityFacade.ToggleForceOfflineAsync((ServerManagementDto.ServerIdDto)serverId, forceOffline, ct);
    }

    public async Task RefreshConnectivityStatusAsync(ServerId serverId, CancellationToken ct)
    {
        Log.Debug($"Attempting to refresh connection status for server {serverId}.");
        await this.licenseConnectivityFacade.RefreshConnectivityStatusAsync((ServerManagementDto.ServerIdDto)serverId, ct);
    }

    private void OnConnectionStatusUpdated(LicenseConnectionStatusUpdatedEventArgs eventArgs)
    {
        Log.Debug($"License connection status update event invoked by server {eventArgs.ServerId}");

        ServerId serverId = new(eventArgs.ServerId);

        // The fetch runs on the thread pool so the messenger's callback returns at once; a null
        // result raises nothing, and the event is raised on a pool thread.
        Task.Run(async () =>
        {
            ConnectivityStatus connectivityStatus = await this.GetConnectivityStatusAsync(serverId, this.getConnectivityStatusCts.Token);

            if (connectivityStatus != null)
            {
                this.ConnectivityStatusChanged?.Invoke(this, new EventArgs<ConnectivityStatus>(connectivityStatus));
            }
        });
    }
}
